/*
 * Drives the puzzle scene. Awake starts the ad, data and Google Play Games services, hands its
 * handlers to the UI controller, and shows the level list. Picking a stage runs MakeMap, which
 * loads that stage from DataManager into MapManager and sets StageClearEvent for it. While the map
 * is ready, Update counts the stage timer down each frame, turns touches into line drawing, and
 * handles a clear once, guarded by m_bStageClearCheck. Tip counts are stored in PlayerPrefs and
 * are earned through rewarded ads.
 */
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames;
using UnityEngine.Analytics;

/// <summary>
/// Pairs a Play Games achievement code with its level; MainView fills in the level.
/// </summary>
internal class AchievementData
{
    public string code = string.Empty;
    public string level = string.Empty;
}

public class GameManager : MonoBehaviour {
    private DataManager m_DataMgr;

    [SerializeField] private UIController m_UIController;
    [SerializeField] private MapManager m_MapMgr;
    // Unity Ads
    [SerializeField] private AdsManager m_AdsMgr;
    // Boost banner data: the texture URL and the link URL, one a line.
    [SerializeField] private string m_BoostBannerUrl = string.Empty;

    private float m_fCheckTime;
    /// <summary>
    /// Clears since startup, counted in memory only.
    /// </summary>
    private int m_nClearCount;
    /// <summary>
    /// Stage count per level name, filled by MainView; MakeMap reads it for the next-stage button
    /// and the last-stage check.
    /// </summary>
    private Dictionary<string, int> m_StageCounts = new Dictionary<string, int>();
    private List<AchievementData> m_AchievementData = new List<AchievementData>();

    /// <summary>
    /// Cached copy of the stored tip count; UseTip reads this field, and the property keeps it
    /// current.
    /// </summary>
    private int m_nUseTipCount;

    /// <summary>
    /// Set once a clear has been handled, so Update doesn't repeat it on later frames.
    /// </summary>
    private bool m_bStageClearCheck;

    /// <summary>
    /// Set by MakeMap for the stage in play and cleared by the back button.
    /// </summary>
    private System.Action StageClearEvent;

    public int useTipCount
    {
        get
        {
            // Read from PlayerPrefs on every get, with 3 tips when nothing is stored yet.
            m_nUseTipCount = PlayerPrefs.GetInt("Use Tip Count", 3);
            return m_nUseTipCount;
        }
        set
        {
            // Kept between 0 and 99: 98 tips plus a reward of 3 stores 99.
            m_nUseTipCount = Mathf.Clamp(value, 0, 99);
            PlayerPrefs.SetInt("Use Tip Count", m_nUseTipCount);

            if (m_UIController)
            {
                m_UIController.SetTipRemainingCount(m_nUseTipCount);
            }
        }
    }
    
    private void Awake()
    {
        // Unity Ads
        if (m_AdsMgr)
        {
            // InitAds must come before LoadAdBanner, which builds a banner only once AdMob is
            // marked initialised. The callback runs when a rewarded ad finishes and adds three
            // tips.
            m_AdsMgr.InitAds(() =>
            {
                useTipCount += 3;
            });

            m_AdsMgr.LoadAdBanner();
        }

        m_DataMgr = new DataManager();
        // Must load before MainView, which does nothing until DataManager reports isInit.
        m_DataMgr.Initialized();

        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        // Entries match levels by position: MainView gives the first entry the first level in
        // number order, and so on, so levels past the fifth have no achievement.
        m_AchievementData.Add(new AchievementData() { code = "YOUR_ACHIEVEMENT_ID_1" });
        m_AchievementData.Add(new AchievementData() { code = "YOUR_ACHIEVEMENT_ID_2" });
        m_AchievementData.Add(new AchievementData() { code = "YOUR_ACHIEVEMENT_ID_3" });
        m_AchievementData.Add(new AchievementData() { code = "YOUR_ACHIEVEMENT_ID_4" });
        m_AchievementData.Add(new AchievementData() { code = "YOUR_ACHIEVEMENT_ID_5" });

        if (m_UIController)
        {
            m_UIController.Initialized(1800f);
            m_UIController.SetTipRemainingCount(useTipCount);
            m_UIController.SelectStageEvent = MakeMap;
            // The tip, reset, back, clear and social handlers are wired only when a MapManager is
            // assigned.
            if (m_MapMgr)
            {
                m_MapMgr.ChangeFont(m_UIController.boldFont);
                m_UIController.GetTipButtonEvent = GetTipEvent;
                m_UIController.UseTipButtonEvent = UseTip;
                m_UIController.ResetButtonEvent = m_MapMgr.ClearLines;
                m_UIController.BackButtonEvent = BackButtonEvent;
                m_UIController.StageClearEventFunc = () =>
                {
                    m_nClearCount++;
                    // The fifth clear resets the counter and tries a non-rewarded ad, so ads
                    // follow clears 5, 10, 15 and so on.
                    if (5 <= m_nClearCount)
                    {
                        m_nClearCount = 0;
                        
                        if (m_AdsMgr)
                        {
                            m_AdsMgr.ShowAds(false);
                        }
                    }
                };
                m_UIController.TrophyButtonEvent = () =>
                {
                    // Signs in first if needed; if sign-in fails, nothing is shown.
                    if (!Social.localUser.authenticated)
                    {
                        Social.localUser.Authenticate((bool success) => 
                        {
                            if (success)
                            {
                                Social.ShowAchievementsUI();
                            }
                        });
                    }
                    else
                    {
                        Social.ShowAchievementsUI();
                    }
                };
                m_UIController.ReaderBoardButtonEvent = () =>
                {
                    if (!Social.localUser.authenticated)
                    {
                        Social.localUser.Authenticate((bool success) => {
                            if (success)
                            {
                                Social.ShowLeaderboardUI();
                            }
                        });
                    }
                    else
                    {
                        Social.ShowLeaderboardUI();
                    }
                };
            }
        }

        // With the data and UI ready, this first call builds the level list.
        MainView();

        if (!string.IsNullOrEmpty(m_BoostBannerUrl) && m_UIController)
        {
            // SetBoostBanner receives the URLs only when the download returns exactly two lines.
            StartCoroutine(m_DataMgr.LoadBoostBannerData(m_BoostBannerUrl, m_UIController.SetBoostBanner));
        }

        m_bStageClearCheck = false;
    }

    private void BackButtonEvent()
    {
        if (m_MapMgr)
        {
            m_MapMgr.Clear();

        }
        // Resetting the flag and dropping the handler means a clear in a later stage is handled
        // anew and never reports for the stage just left.
        m_bStageClearCheck = false;
        StageClearEvent = null;

        // Unity Ads
        if (m_AdsMgr)
        {
            m_AdsMgr.HideBanner = true;
        }
    }

    private void MainView()
    {
        if (null != m_DataMgr && m_DataMgr.isInit && null != m_UIController && m_UIController.isInit)
        {
            // The level list is built only the first time; later calls just return to the main
            // view.
            if (!m_UIController.isDrawLevelList)
            {
                m_DataMgr.ReLoadLevelData();

                int levelCount = m_DataMgr.levelNames.Count;
                List<int> counts = new List<int>();
                m_StageCounts.Clear();
                for (int i = 0; levelCount > i; i++)
                {
                    string key = m_DataMgr.levelNames[i];
                    int stageCount = m_DataMgr.GetStageCount(key);

                    counts.Add(stageCount);
                    // Add throws on a repeated key, so level names must be unique.
                    m_StageCounts.Add(key, stageCount);
                    if (m_AchievementData.Count > i)
                    { 
                        m_AchievementData[i].level = key;
                    }
                }

                m_UIController.SetLevelList(m_DataMgr.levelNames, counts);
            }
            else
            {
                m_UIController.ViewMain();
            }
        }
    }

    private void MakeMap(string level, int stage)
    {
        // The stage number is one-based here; LoadStage receives stage - 1.
        if (null != m_DataMgr && m_DataMgr.isInit && null != m_MapMgr && !string.IsNullOrEmpty(level) && 0 < stage) 
        {
            // 스테이지 분석 로직
            string eventName = "GmaePlay";
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("Level_Stage", string.Format("{0}_{1}", level, stage));
            Analytics.CustomEvent(eventName, eventData);

            // Unity Ads
            if (m_AdsMgr)
            {
                // The banner shows during play, and the back button hides it again.
                m_AdsMgr.HideBanner = false;
            }

            m_DataMgr.LoadStage(level, stage - 1);

            if (m_UIController)
            {
                string title = string.Format("{0}-{1}", level, stage);
                m_UIController.SetStageTitle(title);
                
                m_UIController.ViewPlayMap();

                if (m_StageCounts.ContainsKey(level))
                {
                    int count = m_StageCounts[level];
                    // Enabled only when a following stage exists: with 10 stages, stage 9 enables
                    // it and stage 10 doesn't.
                    m_UIController.SetNextStageBtn((count >= (stage + 1)), level, stage + 1);
                }

                // The countdown starts from the stage's Timer value.
                m_fCheckTime = m_DataMgr.timer;
                m_UIController.SetStageTime(m_DataMgr.timer);
            }

            // Passes the grid size, the flattened cells and the lines just loaded, plus whether
            // the level name contains "1 LINE STAGE".
            m_MapMgr.SetMap(m_DataMgr.widthCount, m_DataMgr.heightCount, m_DataMgr.map, m_DataMgr.Lines, 200f, 360f, level.Contains("1 LINE STAGE"));

            StageClearEvent = () =>
            {
                string key = string.Format("{0}_StageClearCount", level);
                int count = PlayerPrefs.GetInt(key, 0);
                // Stores the highest stage cleared, so replaying an earlier stage never lowers it.
                PlayerPrefs.SetInt(key, Mathf.Max(count, stage));
                
                if (m_StageCounts.ContainsKey(level))
                {
                    // Only clearing the last stage of a level goes further.
                    if (m_StageCounts[level].Equals(stage))
                    {
                        // Finishing the first level in number order opens the review prompt once,
                        // after which the stored flag stays 0.
                        if (null != m_UIController && null != m_DataMgr && 0 < m_DataMgr.levelNames.Count && level.Equals(m_DataMgr.levelNames[0]))
                        {
                            int isOpenLeaveReview = PlayerPrefs.GetInt("IsOpenLeaveReview", 1);
                            if (0 < isOpenLeaveReview)
                            {
                                PlayerPrefs.SetInt("IsOpenLeaveReview", 0);
                                m_UIController.OpenLeaveReview();
                            }
                        }

                        // Report Achievement
                        AchievementData data = m_AchievementData.Find((AchievementData d) => {
                            return d.level.Equals(level);
                        });

                        if (null != data)
                        {
                            // Reports full progress for the achievement mapped to this level, if
                            // there is one.
                            PlayGamesPlatform.Instance.ReportProgress(data.code, 100.0, null);
                        }
                    }
                }
            };

            string lastSelectStageKey = string.Format("{0}_LastSelectStage", level);
            PlayerPrefs.SetInt(lastSelectStageKey, stage);
        }
    }

    // Use Tip
    private void UseTip()
    {
        // Needs a map and at least one tip; it spends one tip and runs MapManager.Pathfinder.
        if (m_MapMgr && 0 < m_nUseTipCount)
        {
            useTipCount = (m_nUseTipCount - 1);
            m_MapMgr.Pathfinder();
        }
    }

    // Ads
    private void GetTipEvent()
    {
        // Unity Ads
        if (m_AdsMgr && m_AdsMgr.IsInitAds)
        {
            // Tips arrive later, through the reward callback given to InitAds.
            m_AdsMgr.ShowAds(true);
        }
    }
    
    private void Update()
    {
        if (null != m_MapMgr && m_MapMgr.isReady)
        {
            
            if (m_UIController)
            {
                m_UIController.GetTipButtonActiveCheck();
            }

            // On the first frame of a clear, StageClear and StageClearEvent fire, and the flag
            // blocks them on later frames.
            if (m_MapMgr.isStageClear)
            {
                if (!m_bStageClearCheck && m_UIController)
                {
                    m_bStageClearCheck = true;
                    m_UIController.StageClear();

                    if (null != StageClearEvent)
                    {
                        StageClearEvent();
                    }
                }
            }
            else
            {
                if (m_UIController)
                {
                    // A false result means the time is up; the early return skips input for that
                    // frame. The time is decremented only after it is shown.
                    if(!m_UIController.SetStageTimeValue(m_fCheckTime))
                    {
                        m_UIController.TimeOver();
                        return;
                    }
                    m_fCheckTime -= Time.deltaTime;
                }

                if (Input.GetMouseButton(0))
                {
                    Vector2 point = Input.GetTouch(0).position;
                    Vector3 worldPoint = Camera.main.ScreenToWorldPoint(point);
                    // A short downward ray from the touched world point, a tenth of the map's
                    // object size long, finds the tile under the finger.
                    RaycastHit2D hit2D = Physics2D.Raycast(worldPoint, -Vector2.up, m_MapMgr.objSize * 0.1f);
                    if (null != hit2D.collider)
                    {
                        Tile tile = hit2D.transform.GetComponent<Tile>();
                        if (tile)
                        {
                            m_MapMgr.DrawLine(tile);
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // Releasing the button ends the line being drawn.
                    m_MapMgr.EndDrawLine();
                }
            }
        }
    }
}
