/*
 * Drives the game's menus and in-game HUD: the main panel with its quit and review dialogs, a
 * scrolling level list, a stage grid for each level, and the play view with its timer bar, tip
 * controls and stage-clear and time-over panels. Initialized must run once before SetLevelList or
 * SetStageList do anything, because it wires every button listener, loads fonts and prefabs from
 * Resources and stores the tip cooldown. Level buttons open SetStageList, while stage, Next Stage
 * and Retry buttons raise SelectStageEvent. Other game code answers through the public Action
 * fields. Progress is read from the PlayerPrefs keys "{level}_StageClearCount" and
 * "{level}_LastSelectStage", and the tip cooldown from the "GTT" timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Initialized hides this button, and nothing in this class shows it again.
    /// </summary>
    [SerializeField]
    private Button                 m_DevelopMode                 = null; // (개발모드)

    /// <summary>
    /// Almost every button handler plays this before acting. When it is unassigned, the sound is
    /// skipped and the action still runs.
    /// </summary>
    [SerializeField]
    private AudioSource            m_BtnSound                    = null; // (버튼 사운드)

    /// <summary>
    /// Played once in each StageClearEvent, right after the clear animation is recreated, and only
    /// when the animation prefab loaded.
    /// </summary>
    [SerializeField]
    private AudioSource            m_StageClearSound             = null; // (스테이지 클리어 사운드)

    [SerializeField]
    private GameObject             m_MainPanel                   = null; // (메인화면 패널)

    /// <summary>
    /// BackBtn toggles this while the main panel is showing. X closes it and O quits the
    /// application.
    /// </summary>
    [SerializeField]
    private GameObject             m_QuitGamePanel               = null; // (게임 종료 패널)

    /// <summary>
    /// Only OpenLeaveReview opens this. BackBtn, and so CloseReview, closes it while the main panel
    /// is active.
    /// </summary>
    [SerializeField]
    private GameObject             m_LeaveReviewPanel            = null; // (평가 남기기)

    /// <summary>
    /// Level buttons are placed under its content, and SetLevelList sets the content height.
    /// </summary>
    [SerializeField]
    private ScrollRect             m_LevelScrollView             = null; // (레벨선택 스크롤바)

    /// <summary>
    /// The toggle is on when effect sound is not muted. Its listener inverts the value back into
    /// the mute flag.
    /// </summary>
    [SerializeField]
    private Toggle                 m_Sound                       = null; // (소리 시작/끄기 버튼)

    [SerializeField]
    private Button                 m_Trophy                      = null; // (trophy)

    [SerializeField]
    private Button                 m_ReaderBoard                 = null; // (leader board)

    [SerializeField]
    private Button                 m_MoreGame                    = null; // (more game)

    [SerializeField]
    private Button                 m_X                           = null; // (quit runner game x버튼)

    [SerializeField]
    private Button                 m_O                           = null; // (quit runner game o버튼)

    [SerializeField]
    private Button                 m_QuitMoreGame                = null; // (quit runner game more game)

    [SerializeField]
    private Button                 m_LeaveReview                 = null; // (평가 남기기)

    [SerializeField]
    private Button                 m_CloseReview                 = null; // (평가 보류)

    [SerializeField]
    private Text                   m_QuitGameText                = null; // (tap leave면서 나타나는 종료 text)

    /// <summary>
    /// These get the first font found under Game/Font/Normal during Initialized, and keep their own
    /// font if none is found.
    /// </summary>
    [SerializeField]
    private Text[]                 m_BtnTextsNormal              = null; // (기본 font 버튼 text)

    /// <summary>
    /// These get the first font found under Game/Font/Bold during Initialized.
    /// </summary>
    [SerializeField]
    private Text[]                 m_BtnTextsBold                = null; // (두껍게 font 버튼 text)

    [SerializeField]
    private GameObject             m_StageSelectPanel            = null; // (스테이지 선택 패널)

    /// <summary>
    /// Stage buttons live under its content. SetStageList sets the content height and the scroll
    /// position.
    /// </summary>
    [SerializeField]
    private ScrollRect             m_StageScrollView             = null; // (스테이지 선택만 되는 스크롤바)

    [SerializeField]
    private Button                 m_StageSelectBack             = null;

    /// <summary>
    /// Shows "level (cleared/total)", for example "LevelA (3/20)".
    /// </summary>
    [SerializeField]
    private Text                   m_TitleInfo                   = null; // (레벨 정보 text)

    /// <summary>
    /// Tinted with the titleColor of the selected level's button.
    /// </summary>
    [SerializeField]
    private Image                  m_TitleImage                  = null; // (레벨판 이미지)

    /// <summary>
    /// Placed inside the stage grid only after its texture has loaded; see LoadBoostBanner.
    /// </summary>
    [SerializeField]
    private BoostBanner            m_BoostBanner                 = null; // (보너스 배너)

    [SerializeField]
    private GameObject             m_GameViewPanel               = null; // (플레이 게임 패널)

    [SerializeField]
    private Button                 m_GetTip                      = null; // (팁 받기 버튼)

    [SerializeField]
    private Button                 m_UseTip                      = null; // (팁을 소비하는 버튼)

    [SerializeField]
    private Button                 m_Reset                       = null; // (reset 버튼)

    [SerializeField]
    private Button                 m_GameViewBack                = null; // (GameView back 버튼)
	
	/// <summary>
	/// SetStageTime raises its bottom offset by 54 when the stage has a timer, and ViewPlayMap sets
	/// it back to zero.
	/// </summary>
	[SerializeField]

    private Text                   m_StageTitle                  = null; // (Stage 1)

    /// <summary>
    /// Shows the remaining stage time as mm:ss, or as hh:mm:ss when at least an hour is left.
    /// </summary>
    [SerializeField]
    private Text                   m_StageTimer                  = null; // (택트 타임)

    [SerializeField]
    private Text                   m_UseTipCount                 = null; // (좌측 하단 팁 개수)

    /// <summary>
    /// Counts down until GetTip becomes clickable again, and is hidden once the cooldown has run
    /// out.
    /// </summary>
    [SerializeField]
    private Text                   m_Timer                       = null; // (좌측 하단에 60초마다 팁 사용가능한 시간이 나오는 text)

    /// <summary>
    /// Hidden unless SetStageTime gets a positive maximum. Its fill and handle turn red below 11
    /// seconds.
    /// </summary>
    [SerializeField]
    private Slider                 m_TimeSliderBar               = null; // (슬라이드 바)

    [SerializeField]
    private Image                  m_TimeSliderBarHandle         = null; // (슬라이드 바 동그라미)

    /// <summary>
    /// Its active state also counts as a screen when BackBtn decides where to go.
    /// </summary>
    [SerializeField]
    private GameObject             m_StageClearPanel             = null; // (STAGE CLEAR = 게임말판까지 사라질 때까지 제어하는 패널)

    /// <summary>
    /// Parent transform for each instance of the clear animation.
    /// </summary>
    [SerializeField]
    private Transform              m_StageClearAnimationPanel    = null; // (STAGE CLEAR 애니매이션 부분)

    /// <summary>
    /// SetNextStageBtn sets its interactable flag. StageClearEvent later reads that flag to decide
    /// whether to show it.
    /// </summary>
    [SerializeField]
    private Button                 m_NextStageBtn                = null; // (다음 스테이지 가는 버튼)

    [SerializeField]
    private Button                 m_ViewMainBtn                 = null; // (메인으로 가는 버튼)

    [SerializeField]
    private Text                   m_NextStageBtnText            = null; // (Next Stage 버튼 text)

    [SerializeField]
    private Text                   m_GotomainBtnText             = null; // (Go to main 버튼 text)

    [SerializeField]
    private GameObject             m_TimeOverPanel               = null;

    /// <summary>
    /// Replays the current level and stage through SelectStageEvent.
    /// </summary>
    [SerializeField]
    private Button                 m_RetryBtn                    = null;

    [SerializeField]
    private Button                 m_TimeOverViewMainBtn         = null;



    
    /// <summary>
    /// Prefab loaded in Initialized. SetLevelList does nothing while this is null.
    /// </summary>
    private GameObject             m_objSelectLevelBtn           = null;

    /// <summary>
    /// Prefab loaded in Initialized. SetStageList does nothing while this is null.
    /// </summary>
    private GameObject             m_objSelectStageBtn           = null;

    /// <summary>
    /// Clear animation prefab. When it is null, StageClearEvent skips the animation and its 1.5
    /// second wait and shows the buttons at once.
    /// </summary>
    private GameObject             m_Spine                       = null;

    /// <summary>
    /// 1.5f 동안 별이 터지는 애니매이션 그림.
    /// </summary>
    private GameObject             m_SpineInstance               = null;

    /// <summary>
    /// Kept so that StageClearSceneClear can stop a clear sequence that is still running when the
    /// player navigates away.
    /// </summary>
    private Coroutine              m_StageClearCoroutine         = null;



    //폰트 로드 https://docs.unity3d.com/kr/530/Manual/dynamic-fonts.html
    private Font                   m_Font                        = null;

    private Font                   m_BoldFont                    = null;

    /// <summary>
    /// 처음 실행시 초기화 여부.
    /// </summary>
    private bool                   m_bisInit                     = false;

    /// <summary>
    /// 레벨 화면 리스트 그렸는지 여부.
    /// Init할때 레벨 화면만 그렸는데, 그걸 활용.
    /// </summary>
    private bool                   m_bisDrawLevelList            = false;
    /// <summary>
    /// Takes the level name and a 1-based stage number. Stage buttons, Next Stage and Retry raise
    /// it.
    /// </summary>
    public Action<string, int>     SelectStageEvent              = null;

    /// <summary>
    /// 큰 배너 스프라이트 로드.
    /// </summary>
    private bool                   m_bIsExistBoostBanner         = false;

    /// <summary>
    /// When a handler is assigned, a GetTip click also stores the current UTC time under "GTT",
    /// which starts the cooldown.
    /// </summary>
    public Action                  GetTipButtonEvent             = null;

    public Action                  UseTipButtonEvent             = null;

    public Action                  ResetButtonEvent              = null;

    /// <summary>
    /// Raised by ViewMain, ViewSelectStage and Next Stage before the screen changes.
    /// </summary>
    public Action                  BackButtonEvent               = null;

    public Action                  TrophyButtonEvent             = null;

    public Action                  ReaderBoardButtonEvent        = null;

    /// <summary>
    /// Called at the end of the clear sequence, after the result buttons are shown.
    /// </summary>
    public Action                  StageClearEventFunc           = null;

    /// <summary>
    /// Kept in the same order as levelNames and as the vertical layout. SetLevelBtnState depends on
    /// this order to unlock levels one after another.
    /// </summary>
    private List<SelectLevelBtn>   m_SelectLevelBtnList          = new List<SelectLevelBtn>();

    /// <summary>
    /// The button for stage N sits at index N-1. The list grows to the largest stage count ever
    /// shown and never shrinks. Surplus buttons are hidden instead of destroyed.
    /// </summary>
    private List<SelectStageBtn>   m_SelectStageBtnList          = new List<SelectStageBtn>();

    /// <summary>
    /// 현재 선택한 레벨 이름
    /// </summary>
    private string                 m_strCurrSelectLevel          = string.Empty;

    /// <summary>
    /// 현재 선택한 스테이지
    /// </summary>
    private int                    m_nCurrSelectStage            = 0;

    /// <summary>
    /// 가로 사이즈 몇개씩 생성할 것인지.
    /// </summary>
    private readonly int           STAGE_LIST_WIDTH_COUNT        = 5;

    /// <summary>
    /// GetTip 버튼이 활성화되어있는 시간.
    /// 단위는 초
    /// </summary>
    private float                  m_fGetTipActiveElapseTime     = 0;

    

    /// <summary>
    /// Stays null until Initialized finds a font under Game/Font/Normal.
    /// </summary>
    public Font font
    {
        get { return m_Font; }
    }

    public Font boldFont
    {
        get { return m_BoldFont; }
    }

    /// <summary>
    /// Set by the first Initialized call and never cleared.
    /// </summary>
    public bool isInit
    {
        get { return m_bisInit; }
    }

    public bool isDrawLevelList
    {
        get { return m_bisDrawLevelList; }
    }



    /// <summary>
    /// Polls the WWW request once per frame until it finishes. m_bIsExistBoostBanner is set only
    /// when SetSprite accepts the texture, and SetStageList reads that flag to reserve space for
    /// the banner. With an empty url or no banner, the coroutine ends at once.
    /// </summary>
    private IEnumerator LoadBoostBanner(string url)
    {
        if (!string.IsNullOrEmpty(url) && m_BoostBanner)
        {
            using (WWW www = new WWW(url))
            {
                while (!www.isDone)
                {
                    yield return null;
                }

                if (m_BoostBanner.SetSprite(www.texture))
                {
                    m_bIsExistBoostBanner = true;
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Passes the click target to the banner and downloads its texture in the background. Null data
    /// or a missing banner is ignored.
    /// </summary>
    public void SetBoostBanner(BoostBannerData data)
    {
        if (m_BoostBanner && data != null)
        {
            m_BoostBanner.Initialized(data.bannerUrl);
            StartCoroutine(LoadBoostBanner(data.textureUrl));
        }
    }

    /// <summary>
    /// The m_bisInit guard stops listeners from being added twice. Any later call does nothing, so
    /// a new getTipActiveElapseTime is ignored as well.
    /// </summary>
    public void Initialized(float getTipActiveElapseTime)
    {
        if (m_bisInit == false)
        {
            if (m_MainPanel)
            {
                m_MainPanel.SetActive(false);
            }

            if (m_StageSelectPanel)
            {
                m_StageSelectPanel.SetActive(false);
            }

            if (m_GameViewPanel)
            {
                m_GameViewPanel.SetActive(false);
            }

            if (m_QuitGamePanel)
            {
                m_QuitGamePanel.SetActive(false);
            }

            if (m_LeaveReviewPanel)
            {
                m_LeaveReviewPanel.SetActive(false);
            }

            if (m_TimeOverPanel)
            {
                m_TimeOverPanel.SetActive(false);
            }

            if (m_TimeSliderBar)
            {
                m_TimeSliderBar.gameObject.SetActive(false);
            }

            if (m_DevelopMode)
            {
                m_DevelopMode.gameObject.SetActive(false);
            }



            //SOUND
            if (m_Sound)
            {
                m_Sound.isOn = !SoundManager.Instance.isMuteEffectSound;

                m_Sound.onValueChanged.AddListener(delegate (bool value)
                {
                    if (m_BtnSound)
                    {
                        m_BtnSound.Play();
                    }

                    SoundManager.Instance.SetMute(SoundManager.SoundType.Effect, !value);
                });
            }



            //TROPHY
            if (m_Trophy)
            {
                m_Trophy.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (TrophyButtonEvent != null)
                        {
                            TrophyButtonEvent();
                        }
                    }
                );
            }



            //READER BOARD
            if (m_ReaderBoard)
            {
                m_ReaderBoard.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (ReaderBoardButtonEvent != null)
                        {
                            ReaderBoardButtonEvent();
                        }
                    }
                );
            }



            //MORE GAME
            if (m_MoreGame)
            {
                m_MoreGame.onClick.AddListener
                (
                    () =>
                    {
                        MoreGameBtn();
                    }
                );
            }

            if (m_QuitMoreGame)
            {
                m_QuitMoreGame.onClick.AddListener
                (
                    () =>
                    {
                        MoreGameBtn();
                    }
                );
            }



            //SELECT STAGE BACK
            if (m_StageSelectBack)
            {
                m_StageSelectBack.onClick.AddListener
                (
                    () =>
                    {
                        BackBtn();
                    }
                );
            }



            //GET TIP
            if (m_GetTip)
            {
                m_GetTip.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (GetTipButtonEvent != null)
                        {
                            GetTipButtonEvent();

                            // The stamp is written only when a handler is assigned.
                            // GetTipButtonActiveCheck parses it back to work out the cooldown.
                            PlayerPrefs.SetString("GTT", DateTime.UtcNow.ToString());
                        }
                    }
                );
            }



            //USE TIP
            if (m_UseTip)
            {
                m_UseTip.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (UseTipButtonEvent != null)
                        {
                            UseTipButtonEvent();
                        }
                    }
                );
            }



            //RESET
            if (m_Reset)
            {
                m_Reset.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (ResetButtonEvent != null)
                        {
                            ResetButtonEvent();
                        }
                    }
                );
            }



            //GameView BACK
            if (m_GameViewBack)
            {
                m_GameViewBack.onClick.AddListener
                (
                    () =>
                    {
                        BackBtn();
                    }
                );
            }



            //VIEW MAIN
            if (m_ViewMainBtn)
            {
                m_ViewMainBtn.onClick.AddListener
                (
                    () =>
                    {
                        BackBtn();
                    }
                );
            }



            //X
            if (m_X)
            {
                m_X.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (m_QuitGamePanel)
                        {
                            m_QuitGamePanel.SetActive(false);
                        }
                    }
                );
            }



            //O
            if (m_O)
            {
                m_O.onClick.AddListener
                (
                    () =>
                    {
                        // Quits immediately, without the button sound.
                        Application.Quit();
                    }
                );
            }



            //LEAVE REVIEW
            if (m_LeaveReview)
            {
                m_LeaveReview.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        // 게임 스토어 가며 평가하기 하기.
                        Application.OpenURL("https://play.google.com/store/apps/details?id=com.lantelio.fillthetile");
                    }
                );
            }



            //CLOSE REVIEW
            if (m_CloseReview)
            {
                m_CloseReview.onClick.AddListener
                (
                    () =>
                    {
                        BackBtn();
                    }
                );
            }



            //VIEW MAIN(TIMEOVER)
            if (m_TimeOverViewMainBtn)
            {
                m_TimeOverViewMainBtn.onClick.AddListener
                (
                    () =>
                    {
                        BackBtn();
                    }
                );
            }



            //RETRY(TIMEOVER)
            if (m_RetryBtn)
            {
                m_RetryBtn.onClick.AddListener
                (
                    () =>
                    {
                        // Needs a selected level and a stage of at least 1. ViewMain clears both,
                        // so Retry does nothing after returning to the main screen.
                        if (SelectStageEvent != null && !string.IsNullOrEmpty(m_strCurrSelectLevel) && 0 < m_nCurrSelectStage)
                        {
                            SelectStageEvent(m_strCurrSelectLevel, m_nCurrSelectStage);
                        }
                    }
                );
            }

            //폰트 부분
            Font[] fonts = Resources.LoadAll<Font>("Game/Font/Bold");



            //Bold
            if (fonts != null && 0 < fonts.Length)
            {
                // Only the first font found in the folder is used.
                m_BoldFont = fonts[0];

                if (m_StageTimer)
                {
                    m_StageTimer.font = boldFont;
                }

                if (m_Timer)
                {
                    m_Timer.font = boldFont;
                }

                if (m_UseTipCount)
                {
                    m_UseTipCount.font = boldFont;
                }

                if (m_NextStageBtnText)
                {
                    m_NextStageBtnText.font = boldFont;
                }

                if (m_GotomainBtnText)
                {
                    m_GotomainBtnText.font = boldFont;
                }

                if (m_QuitGameText)
                {
                    m_QuitGameText.font = boldFont;
                }

                if (m_BtnTextsBold != null)
                {
                    for (int i = 0; m_BtnTextsBold.Length > i; i++)
                    {
                        if (m_BtnTextsBold[i])
                        {
                            m_BtnTextsBold[i].font = boldFont;
                        }
                    }
                }
            }



            //Normal
            fonts = Resources.LoadAll<Font>("Game/Font/Normal");

            if (fonts != null && 0 < fonts.Length)
            {
                m_Font = fonts[0];


                if (m_TitleInfo)
                {
                    m_TitleInfo.font = font;
                }

                if (m_StageTitle)
                {
                    m_StageTitle.font = font;
                }

                if (m_BtnTextsNormal != null)
                {
                    for (int i = 0; m_BtnTextsNormal.Length > i; i++)
                    {
                        if (m_BtnTextsNormal[i])
                        {
                            m_BtnTextsNormal[i].font = font;
                        }
                    }
                }
            }
            //폰트 부분 끝



            //생성 관련
            m_objSelectLevelBtn           = Resources.Load<GameObject>("Game/Prefabs/SelectLevelBtn");
            // The stage button prefab's RectTransform size later sets the grid cell size in
            // SetStageList.
            m_objSelectStageBtn           = Resources.Load<GameObject>("Game/Prefabs/SelectStageBtn");

            m_Spine                       = Resources.Load<GameObject>("Game/Prefabs/Clear Spine Animation");
            if (m_Spine)
            {
                // Created once here. StageClearEvent destroys and recreates it on every clear.
                m_SpineInstance = Instantiate(m_Spine, m_StageClearAnimationPanel);
            }

            // Cooldown length in seconds. Zero or less turns GetTipButtonActiveCheck into a no-op.
            m_fGetTipActiveElapseTime     = getTipActiveElapseTime;

            // Starts with no selection, so Retry stays inert until a stage is chosen.
            m_strCurrSelectLevel          = string.Empty;
            m_nCurrSelectStage            = 0;

            m_bisDrawLevelList            = false;
            m_bisInit                     = true;
        }
    }

    /// <summary>
    /// Clears the current selection, notifies BackButtonEvent, refreshes which levels are unlocked,
    /// shows only the main panel and cancels any clear sequence still running.
    /// </summary>
    public void ViewMain()
    {
        m_strCurrSelectLevel = string.Empty;
        m_nCurrSelectStage = 0;

        if (BackButtonEvent != null)
        {
            BackButtonEvent();
        }

        SetLevelBtnState();



        //MAIN
        if (m_MainPanel)
        {
            m_MainPanel.SetActive(true);
        }

        if (m_QuitGamePanel)
        {
            m_QuitGamePanel.SetActive(false);
        }

        
        //SELECT
        if (m_StageSelectPanel)
        {
            m_StageSelectPanel.SetActive(false);
        }


        //GAME
        if (m_GameViewPanel)
        {
            m_GameViewPanel.SetActive(false);
        }

        StageClearSceneClear();
    }

    /// <summary>
    /// Shows only the stage select panel, after notifying BackButtonEvent and cancelling any clear
    /// sequence. SetStageList calls this after building the grid.
    /// </summary>
    public void ViewSelectStage()
    {
        if (BackButtonEvent != null)
        {
            BackButtonEvent();
        }


        //MAIN
        if (m_MainPanel)
        {
            m_MainPanel.SetActive(false);
        }


        //SELECT
        if (m_StageSelectPanel)
        {
            m_StageSelectPanel.SetActive(true);
        }


        //GAME
        if (m_GameViewPanel)
        {
            m_GameViewPanel.SetActive(false);
        }

        //스테이지 리스트에서 시간 정보가 들어가면 아래로 밀기 때문에 옮김.
        StageClearSceneClear();
    }

    /// <summary>
    /// 원래 홈(레벨 선택 화면)을 view여부를 결정해야하지만
    /// 한 스테이지를 진행하고 다시 레벨 화면으로 view 교체시 이상함을 느낌.
    /// 그래서 홈은 꺼버리고 바로 스테이지를 선택할 수 있는 화면으로 갈 수 있게 했음.
    /// </summary>
    public void ViewPlayMap()
    {
        //MAIN
        if (m_MainPanel)
        {
            // Switches to the play view and resets the timer layout. SetStageTime must be called
            // after this, or the slider stays hidden and the title offset stays at zero.
            m_MainPanel.SetActive(false);
        }


        //SELECT
        if (m_StageSelectPanel)
        {
            m_StageSelectPanel.SetActive(false);
        }


        //GAME
        if (m_GameViewPanel)
        {
            m_GameViewPanel.SetActive(true);
        }

        if (m_StageTitle && m_StageTimer)
        {
            m_StageTitle.rectTransform.offsetMin = Vector2.zero;
        }

        if (m_TimeSliderBar)
        {
            m_TimeSliderBar.gameObject.SetActive(false);
        }

        if (m_TimeOverPanel)
        {
            m_TimeOverPanel.SetActive(false);
        }

        StageClearSceneClear();
    }

    /// <summary>
    /// When isActive, View Main shrinks to 300 wide at x -160, which leaves room for Next Stage.
    /// Otherwise it widens to 620 and is centred. The listener is replaced on each call, so Next
    /// only captures the latest level and stage.
    /// </summary>
    public void SetNextStageBtn(bool isActive, string level, int stage)
    {
        //Next stage 버튼하고 view main을 번갈아가며 보이기할 예정...
        if (m_NextStageBtn)
        {
            if (m_ViewMainBtn)
            {
                RectTransform viewMainBtnTrans = m_ViewMainBtn.GetComponent<RectTransform>();

                if (viewMainBtnTrans)
                {
                    viewMainBtnTrans.sizeDelta = new Vector2((isActive ? 300 : 620), 150);
                    viewMainBtnTrans.anchoredPosition = new Vector2((isActive ? -160 : 0), 280);
                }
            }

            m_NextStageBtn.interactable = isActive;

            if (isActive == true)
            {
                m_NextStageBtn.onClick.RemoveAllListeners();
                m_NextStageBtn.onClick.AddListener
                (
                    () =>
                    {
                        if (m_BtnSound)
                        {
                            m_BtnSound.Play();
                        }

                        if (BackButtonEvent != null)
                        {
                            BackButtonEvent();
                        }

                        // Recorded so that Retry replays the stage that was just started.
                        m_nCurrSelectStage = stage;

                        if (SelectStageEvent != null)
                        {
                            SelectStageEvent(level, stage);
                        }
                    }
                );
            }
        }
    }

    /// <summary>
    /// Builds the buttons only on the first call or while the list is empty. Later calls only show
    /// the main screen. stageCount is read by the same index as levelNames, so it needs at least as
    /// many entries.
    /// </summary>
    public void SetLevelList(List<string> levelNames, List<int> stageCount)
    {
        if (m_bisInit == true && m_objSelectLevelBtn && m_LevelScrollView)
        {
            try
            {
                if (m_bisDrawLevelList == false || 0 >= m_SelectLevelBtnList.Count)
                {
                    int maxCount = m_SelectLevelBtnList.Count;
                    for (int i = 0; maxCount > i; i++)
                    {
                        SelectLevelBtn btn = m_SelectLevelBtnList[i];

                        if (btn && btn.gameObject)
                        {
                            // Removes any earlier buttons before rebuilding, so a rebuild never
                            // stacks duplicates.
                            Destroy(btn.gameObject);
                        }
                    }
                    m_SelectLevelBtnList.Clear();


                
                    //라인 아이콘
                    Sprite[] sprites = Resources.LoadAll<Sprite>("Game/ImageSet/Level Icon");

                    //보여지는 부분 계산
                    float sizeY = m_objSelectLevelBtn.GetComponent<RectTransform>().sizeDelta.y;

                    maxCount = levelNames.Count;
                    for (int i = 0; maxCount > i; i++)
                    {
                        SelectLevelBtn btn = Instantiate(m_objSelectLevelBtn, m_LevelScrollView.content).GetComponent<SelectLevelBtn>();
                
                        if (btn)
                        {
                            btn.Init(levelNames[i], stageCount[i]);
                            // Each row takes the button height plus 15%. With a height of 200, the
                            // rows are at y 0, -230, -460 and so on.
                            btn.SetPosition(Vector2.down * i * (sizeY + sizeY * 0.15f));
                            btn.SetTitle(0, i);
                            // 폰트 별도 초기화
                            if (boldFont)
                            {
                                btn.font = font;
                            }

                            // 터치 이벤트
                            btn.TouchEvent = SetStageList;
                            btn.OnTouchEvent();

                            // Icons are matched to levels by index. Levels without an icon keep
                            // the prefab's image.
                            if (sprites != null && sprites.Length > i)
                            {
                                btn.SetIcon(sprites[i]);
                            }

                            m_SelectLevelBtnList.Add(btn);
                        }
                    }
                
                    //사이즈 (sizedelta)
                    m_LevelScrollView.content.sizeDelta = Vector2.up * maxCount * (sizeY + sizeY * 0.15f);

                    m_bisDrawLevelList = true;
                }

                // Runs on every call, so the main panel ends up showing even when nothing was
                // rebuilt.
                ViewMain();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    /// <summary>
    /// Walks the levels in list order. A level stays enabled only while every earlier level is
    /// fully cleared.
    /// </summary>
    private void SetLevelBtnState()
    {
        //default state
        bool isCheckNextLevel = true;

        //level의 개수만큼 전체 동작.
        int maxLevelCount = m_SelectLevelBtnList.Count;

        for (int levelIndex = 0; maxLevelCount > levelIndex; levelIndex++)
        {
            if (levelIndex.Equals(maxLevelCount - 1))
            {
                isCheckNextLevel = true;
            }

            m_SelectLevelBtnList[levelIndex].SetActiveButton(isCheckNextLevel);

            //title이 들어있는지 확인
            string levelName = m_SelectLevelBtnList[levelIndex].titleName;

            //key에 해당하는 값만 가져옴.
            string levelStageClearCountKey = string.Format("{0}_StageClearCount", levelName);

            // A missing key counts as zero stages cleared.
            int clearStage = PlayerPrefs.GetInt(levelStageClearCountKey, 0);



            // 1. 1단계가 클리어 되어있으면 활성화.
            // 2. 선행 level이 완료된 경우 버튼 활성화.
            if (isCheckNextLevel == true && 0 < clearStage)
            {
                //title에 값을 설정해줌.
                m_SelectLevelBtnList[levelIndex].SetTitle(clearStage);
            }
            
            //다음 level이 열려있나
            isCheckNextLevel = isCheckNextLevel && clearStage.Equals(m_SelectLevelBtnList[levelIndex].currStageCount);
        }
    }

    /// <summary>
    /// Hides the old stage buttons, reuses or creates one button per stage in rows of five, locks
    /// stages past the next unplayed one, reserves a banner gap, sizes and scrolls the content,
    /// then shows the stage screen. The button sound plays even when the guards below fail.
    /// </summary>
    private void SetStageList(string level, int stageCount)
    {
        if (m_BtnSound)
        {
            m_BtnSound.Play();
        }

        if (m_bisInit == true && !string.IsNullOrEmpty(level) && 0 < stageCount && m_objSelectStageBtn && m_StageScrollView)
        {
            try
            {
                // Stored so that BackBtn and Retry can return to this level.
                m_strCurrSelectLevel = level;



                //title image
                if (m_TitleImage)
                {
                    SelectLevelBtn selectLevelBtn = m_SelectLevelBtnList.Find
                    (
                        delegate (SelectLevelBtn btn)
                        {
                            return btn.titleName.Equals(level);
                        }
                    );

                    if (selectLevelBtn && m_TitleImage)
                    {
                        m_TitleImage.color = selectLevelBtn.titleColor;
                    }
                }



                //clear명이 적혀있는지 확인
                string levelStageClearCountKey = string.Format("{0}_StageClearCount", level);

                //key에 해당하는 값만 가져옴.
                int clearStage = PlayerPrefs.GetInt(levelStageClearCountKey, 0);



                //화면 설정(title)
                if (m_TitleInfo)
                {
                    if (font)
                    {
                        m_TitleInfo.font = font;
                    }

                    m_TitleInfo.text = string.Format("{0} ({1}/{2})", level, clearStage, stageCount);
                }



                //기존 생성되어있는 버튼은 전부 비활성화 시켜놈.
                int maxCount = m_SelectStageBtnList.Count;
                // Hides every button, so buttons left over from a level with more stages stay
                // hidden.
                for (int index = 0; maxCount > index; index++)
                {
                    SelectStageBtn btn = m_SelectStageBtnList[index];
                    if (btn && btn.gameObject)
                    {
                        btn.gameObject.SetActive(false);
                    }
                }

                //사이즈(sizedelta)
                RectTransform selectStageRectTrans = m_objSelectStageBtn.GetComponent<RectTransform>();

                //보여지는 부분 계산
                float sizeX    = selectStageRectTrans.sizeDelta.x;
                float sizeY    = selectStageRectTrans.sizeDelta.y;
                // An extra gap of 40% of the button height is added after every second row.
                float addSizeY = sizeY * 0.4f;



                //last select stage
                levelStageClearCountKey = string.Format("{0}_LastSelectStage", level);

                // The stage to scroll to. Zero matches no button, so the list stays at the top.
                int lastSelectStage = PlayerPrefs.GetInt(levelStageClearCountKey, 0);

                //[설명 : 해당 스테이지 선택시 그곳을 보여줌.]
                Vector2 contentPosY = Vector2.zero;

                //보너스 배너 추가 자리 만듬.
                float canvasAdd = 0f;

                // Space for the banner is reserved only once its texture has loaded.
                if (m_bIsExistBoostBanner && m_BoostBanner)
                {
                    canvasAdd = m_BoostBanner.height;
                }

                //추가되는 광고 배너 붙는 순간 last stage선택시 오류 해결 시작.
                int banner = 0;
                float boostBanner = 0f;

                int gapCount = 0;
                //광고 배너 붙는 순간 last stage선택시 오류 해결 종료.
                
                //생성할 y축 줄 수(5로 나누어 몇줄나오는지.)
                int createLineCount = Mathf.CeilToInt((float)stageCount / STAGE_LIST_WIDTH_COUNT);

                for (int index = 0; createLineCount > index; index++)
                {
                    //보여지는 부분 계산
                    //통과해야 이동.
                    for (int widthCount = 0; STAGE_LIST_WIDTH_COUNT > widthCount; widthCount++)
                    {
                        //+1해줘야지만 총 개수가 나온다.
                        int stageNo = widthCount + 1 + (index * STAGE_LIST_WIDTH_COUNT);

                        //최대 stage 개수 넘어가면 생성할 필요가 없으니 빠져나감.
                        if (stageNo > stageCount)
                        {
                            break;
                        }

                        //지금까지 생성해둔 버튼이 없다면 동적으로 생성해서 넣음
                        if (m_SelectStageBtnList.Count < stageNo)
                        {
                            SelectStageBtn btn = Instantiate(m_objSelectStageBtn, m_StageScrollView.content).GetComponent<SelectStageBtn>();

                            m_SelectStageBtnList.Add(btn);
                        }

                        //생성된 버튼 재활용.
                        SelectStageBtn selectStageBtn = m_SelectStageBtnList[stageNo - 1];
                        if (selectStageBtn)
                        {
                            //생성된 스테이지 활성 버튼을 비활성화 시킨것을 다시 활성화시켜준다.
                            selectStageBtn.gameObject.SetActive(true);

                            selectStageBtn.Init(stageNo);
                            selectStageBtn.SetTitle(level);

                            // With 100×100 cells, column 1 of row 2 sits after one gap of 40, so
                            // it lands at (100, -240), before any banner offset.
                            Vector2 pos = new Vector2(widthCount * sizeX, -((index * sizeY) + (gapCount * addSizeY) + boostBanner));
                            selectStageBtn.SetPosition(pos);

                            // 폰트 별도 초기화
                            if (boldFont)
                            {
                                selectStageBtn.font = boldFont;
                            }

                            // 현재 선택된 적이 있는지.
                            bool isStageNoTouch = (clearStage >= stageNo - 1);



                            // 레벨 선택을 했을 때, 초기 설정
                            selectStageBtn.SetActiveButton(isStageNoTouch);

                            // A touch handler is attached only to playable stages, and only when
                            // someone listens to SelectStageEvent.
                            if (SelectStageEvent != null && isStageNoTouch)
                            {
                                selectStageBtn.TouchEvent = (selectLevel, selectStage) =>
                                {
                                    if (m_BtnSound)
                                    {
                                        m_BtnSound.Play();
                                    }

                                    m_nCurrSelectStage = selectStage;

                                    SelectStageEvent(selectLevel, selectStage);
                                };

                                selectStageBtn.OnTouchEvent();
                            }

                            selectStageBtn.StageClearCheck();

                            if (lastSelectStage.Equals(stageNo))
                            {
                                // Scrolls the content so that this stage's row moves to the top.
                                contentPosY.y = -pos.y;
                            }
                        }
                    }

                    // After every second row the gap counter grows. The first such break whose
                    // stage range reaches lastSelectStage also inserts the banner height, which
                    // pushes every later row down. With lastSelectStage 12, row 1 ends at stage 10
                    // < 12, so the banner goes after row 3, which ends at stage 20.
                    if ((index + 1) % 2 == 0)
                    {
                        gapCount++;

                        if (m_bIsExistBoostBanner && boostBanner <= 0f)
                        {
                            int stageCountIndex = STAGE_LIST_WIDTH_COUNT * (index + 1);

                            if (stageCountIndex >= lastSelectStage)
                            {
                                banner       = stageCountIndex;
                                boostBanner  = canvasAdd;
                            }
                        }
                    }
                }

                if (0 < m_SelectStageBtnList.Count && 0f < canvasAdd)
                {
                    // The banner goes half a gap below the button at index banner - 1. When no
                    // break qualified, banner stays 0 and index 0 is used.
                    int findIndex = Mathf.Min(banner, m_SelectStageBtnList.Count);
                    int indexTemp = Mathf.Max(findIndex - 1, 0);

                    Vector2 loc = new Vector2(0, m_SelectStageBtnList[indexTemp].position.y - sizeY - (addSizeY * 0.5f));
                    m_BoostBanner.SetPosition(loc);
                }


                
                // Content height is rows × height + gaps × 40% height + banner height. For 23
                // stages of height 100 with no banner, that is 500 + 2 × 40 = 580.
                gapCount = Mathf.Max(gapCount, 0);

                //보여지는 부분 계산
                m_StageScrollView.content.sizeDelta = Vector2.up * ((createLineCount * sizeY) + (gapCount * addSizeY) + boostBanner);



                //화면 설정
                ViewSelectStage();



                //포지션은 탑승하기 이전에 설정이 되어있어야 이상적으로 보인다.
                m_StageScrollView.content.anchoredPosition = contentPosY;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    /// <summary>
    /// A null or empty text is ignored, so the previous title stays.
    /// </summary>
    public void SetStageTitle(string text)
    {
        if (m_StageTitle && !string.IsNullOrEmpty(text))
        {
            m_StageTitle.text = text;
        }
    }

    /// <summary>
    /// A maxValue of zero or less hides the bar. SetStageTimeValue then always returns true, so an
    /// untimed stage never reports time over.
    /// </summary>
    public void SetStageTime(float maxValue)
    {
        if (m_TimeSliderBar)
        {
            m_TimeSliderBar.gameObject.SetActive(0 < maxValue);
            if (0 < maxValue)
            {
                m_TimeSliderBar.maxValue = maxValue;
            }
        }

        if (m_StageTitle && m_StageTimer && 0 < maxValue)
        {
            // Lifts the title 54 units so the timer text has room.
            m_StageTitle.rectTransform.offsetMin = Vector2.up * 54;
        }
    }

    /// <summary>
    /// Clamps the value to zero or more. Returns false only when the bar is showing and the time
    /// has reached zero. Returns true when there is no visible bar.
    /// </summary>
    public bool SetStageTimeValue(float value)
    {
        value = Mathf.Max(value, 0.0f);

        if (m_TimeSliderBar && m_TimeSliderBar.gameObject.activeSelf)
        {
            m_TimeSliderBar.value = value;

            if (m_TimeSliderBar.fillRect)
            {
                Image fillColorImage = m_TimeSliderBar.fillRect.GetComponent<Image>();

                if (fillColorImage)
                {
                    // At 10.9 seconds and below, the fill and handle turn red. At 11 and above
                    // they are green.
                    fillColorImage.color = (11 > value ? Color.red : Color.green);

                    if (m_TimeSliderBarHandle)
                    {
                        m_TimeSliderBarHandle.color = (11 > value ? Color.red : Color.green);
                    }
                }
            }

            if (m_StageTimer)
            {
                TimeSpan timeSpan = TimeSpan.FromSeconds(value);

                // 75 seconds shows "01:15". 3725 seconds switches to the long format and shows
                // "01:02:05".
                string format = "{1:D2}:{2:D2}";

                if (0 < timeSpan.Hours)
                {
                    format = "{0:D2}:{1:D2}:{2:D2}";
                }

                m_StageTimer.text = string.Format(format, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }

            return 0 < value;
        }

        return true;
    }

    public void SetTipRemainingCount(int count)
    {
        // Negative counts are ignored and leave the old text.
        if (m_UseTipCount && -1 < count)
        {
            m_UseTipCount.text = string.Format("{0}", count);
        }
    }

    /// <summary>
    /// Remaining time is the cooldown minus the seconds since the "GTT" stamp. With a 60 second
    /// cooldown and 45 seconds elapsed, 15 remain, so the button is disabled and the timer shows
    /// "00:15". Without a stamp, nothing changes. Callers poll this to keep the countdown moving.
    /// </summary>
    public void GetTipButtonActiveCheck()
    {
        if (0 < m_fGetTipActiveElapseTime)
        {
            string str = PlayerPrefs.GetString("GTT", string.Empty);

            if (!string.IsNullOrEmpty(str))
            {
                DateTime dt = DateTime.Parse(str);
                DateTime newDt = DateTime.UtcNow;

                TimeSpan timeSpan = TimeSpan.FromSeconds(m_fGetTipActiveElapseTime - (float)(newDt - dt).TotalSeconds);
            
                if (m_GetTip)
                {
                    // Becomes clickable once the remaining time reaches zero or goes negative.
                    m_GetTip.interactable = 0 >= timeSpan.TotalSeconds;

                    // 시간 표시
                    if (m_Timer)
                    {
                        m_Timer.gameObject.SetActive(0 < timeSpan.TotalSeconds);

                        if (0 < timeSpan.TotalSeconds)
                        {
                            m_Timer.text = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops a running clear sequence so that its delayed button reveal and StageClearEventFunc do
    /// not fire after navigation. All of this happens only when the clear panel is assigned.
    /// </summary>
    private void StageClearSceneClear()
    {
        if (m_StageClearPanel)
        {
            if (m_StageClearCoroutine != null)
            {
                StopCoroutine(m_StageClearCoroutine);
                m_StageClearCoroutine = null;
            }

            m_StageClearPanel.SetActive(false);
            
            if (m_NextStageBtn)
            {
                m_NextStageBtn.gameObject.SetActive(false);
            }

            if (m_ViewMainBtn)
            {
                m_ViewMainBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys the previous animation and waits a frame before creating a fresh one, so the
    /// animation replays from its start. It then plays the clear sound, waits about 1.5 seconds and
    /// reveals the result buttons.
    /// </summary>
    private IEnumerator StageClearEvent()
    {
        if (m_Spine)
        {
            if (m_SpineInstance)
            {
                Destroy(m_SpineInstance);
            }

            yield return null;

            m_SpineInstance = Instantiate(m_Spine, m_StageClearAnimationPanel);

            if (m_StageClearSound)
            {
                m_StageClearSound.Play();
            }

            float time = 0.0f;
            while (1.5f >= time)
            {
                time += Time.deltaTime;
                yield return null;
            }
        }

        if (m_NextStageBtn)
        {
            // Next Stage appears only if SetNextStageBtn left it interactable.
            m_NextStageBtn.gameObject.SetActive(m_NextStageBtn.interactable);
        }

        if (m_ViewMainBtn)
        {
            m_ViewMainBtn.gameObject.SetActive(true);
        }

        if (StageClearEventFunc != null)
        {
            StageClearEventFunc();
        }
    }

    /// <summary>
    /// Shows the clear panel with both result buttons hidden until the coroutine reveals them.
    /// </summary>
    public void StageClear()
    {
        if (m_StageClearPanel)
        {
            m_StageClearPanel.SetActive(true);

            if (m_NextStageBtn)
            {
                m_NextStageBtn.gameObject.SetActive(false);
            }

            if (m_ViewMainBtn)
            {
                m_ViewMainBtn.gameObject.SetActive(false);
            }

            m_StageClearCoroutine = StartCoroutine(StageClearEvent());
        }
    }

    public void TimeOver()
    {
        // Does nothing when the panel is already showing.
        if (m_TimeOverPanel && !m_TimeOverPanel.activeSelf)
        {
            m_TimeOverPanel.SetActive(true);
        }
    }

    public void OpenLeaveReview()
    {
        if (m_LeaveReviewPanel)
        {
            m_LeaveReviewPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the button sound and opens an external store page through Application.OpenURL.
    /// </summary>
    private void MoreGameBtn()
    {
        if (m_BtnSound)
        {
            m_BtnSound.Play();
        }

        // 게임 스토어 가며 more game.
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    /// <summary>
    /// Checks screens in order. On the main panel, an open review panel closes first, otherwise the
    /// quit dialog toggles. Stage select, clear or time-over go to ViewMain. Anything else, such as
    /// play in progress, rebuilds the current level's stage list. When no level is selected,
    /// nothing happens.
    /// </summary>
    private void BackBtn()
    {
        if (m_BtnSound)
        {
            m_BtnSound.Play();
        }

        if ((m_MainPanel && m_MainPanel.activeSelf))
        {
            //평가하기가 열려있는 상황이라면 다시 메일으로 나감.
            if (m_LeaveReviewPanel && m_LeaveReviewPanel.activeSelf)
            {
                m_LeaveReviewPanel.SetActive(false);
            }
            else
            {
                if (m_QuitGamePanel)
                {
                    m_QuitGamePanel.SetActive(!m_QuitGamePanel.activeSelf);
                }
            }
            return;
        }
        //SELECT확인.
        else if ((m_StageSelectPanel && m_StageSelectPanel.activeSelf) || (m_StageClearPanel && m_StageClearPanel.activeSelf) ||
            (m_TimeOverPanel && m_TimeOverPanel.activeSelf))
        {
            ViewMain();
            return;
        }

        SelectLevelBtn selectLevelBtn = m_SelectLevelBtnList.Find
        (
            delegate (SelectLevelBtn btn)
            {
                return btn.titleName.Equals(m_strCurrSelectLevel);
            }
        );

        if (selectLevelBtn)
        {
            // Reopens the stage grid with the level's own stage count and its current unlock
            // state.
            SetStageList(m_strCurrSelectLevel, selectLevelBtn.currStageCount);
        }
    }

    private void Update()
    {
        // Escape, which Unity also reports for the Android back button, follows the same path as
        // the back buttons.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackBtn();
        }
    }
}
