using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    // Unity Ads
    public delegate void EventFunc();

    [SerializeField] 
    private string AndroidAdUnitId;
    [SerializeField]
    private string IOSAdUnitId;
    [SerializeField]
    private string[] AndroidPlacementId;
    [SerializeField]
    private string[] IOSPlacementId;

    private string[] placementId;
    private bool m_bAdmobInited;
    private bool m_bVungleAdInited;
    private bool m_bUnityAdInited;
    private BannerView m_BannerView;
    private EventFunc AdFinishedEventFunc;

    [SerializeField] private string admob_AndroidAppID = string.Empty;
    [SerializeField] private string admob_IOSAppID = string.Empty;

    [SerializeField] private string vungle_AndroidAppID = string.Empty;
    [SerializeField] private string vungle_IOSAppID = string.Empty;

    [SerializeField] private string unity_AndroidGameID = string.Empty;
    [SerializeField] private string unity_IOSGameID = string.Empty;
    [SerializeField] private string unity_PlacementId = string.Empty;
    private string gameID = string.Empty;

    [SerializeField] private bool adsTestMode = true;

    public bool IsInitAds { get { return m_bVungleAdInited || m_bUnityAdInited; } }

    public bool HideBanner 
    {
        set
        {
            if (null != m_BannerView && m_bAdmobInited)
            {
                if (value)
                {
                    m_BannerView.Hide();
                }
                else
                {
                    m_BannerView.Show();
                }
            }
        }
    }

    private ShowOptions m_showOpt = new ShowOptions();

    private void OnApplicationPause(bool pauseStatus)
    {
        if (m_bVungleAdInited)
        {
            if (pauseStatus)
            {
                Vungle.onPause();
            }
            else
            {
                Vungle.onResume();
            }
        }
    }

    public void InitAds(EventFunc AdFinishedEventFunc)
    {
        string vungleAppId = string.Empty; 
        string admobAppId = string.Empty;

#if UNITY_ANDROID
        vungleAppId = vungle_AndroidAppID;
        gameID = unity_AndroidGameID;
        admobAppId = admob_AndroidAppID;
        placementId = AndroidPlacementId;
#elif UNITY_IOS
        vungleAppId = vungle_IOSAppID;
        gameID = unity_IOSGameID;
        admobAppId = admob_IOSAppID;
        placementId = IOSPlacementId;
#endif

        this.AdFinishedEventFunc = AdFinishedEventFunc;

        initializeEventHandlers();

        if (!m_bVungleAdInited)
        {
            if (null != placementId && 0 < placementId.Length && !string.IsNullOrEmpty(vungleAppId))
            {
                Vungle.init(vungleAppId, placementId);
            }
        }

        // Unity Ads
        if (!m_bUnityAdInited)
        {
            if (!string.IsNullOrEmpty(gameID) && Advertisement.isSupported)
            {
                Advertisement.Initialize(gameID, adsTestMode);
                m_bUnityAdInited = true;
            }
        }

        if (!m_bAdmobInited)
        {
            if (!string.IsNullOrEmpty(admobAppId))
            {
                MobileAds.Initialize(admobAppId);
                m_bAdmobInited = true;
            }
        }
    }

    private void initializeEventHandlers()
    {
        Vungle.onAdFinishedEvent += (finishedPlacementId, args) =>
        {
            if (1 < placementId.Length && finishedPlacementId.Equals(placementId[1]) && null != AdFinishedEventFunc)
            {
                AdFinishedEventFunc();
            }
        };

        Vungle.onInitializeEvent += () =>
        {
            m_bVungleAdInited = true;
        };

        // Unity Ads
        m_showOpt.resultCallback = (result) =>
        {
            if (result.Equals(ShowResult.Finished) && null != AdFinishedEventFunc)
            {
                AdFinishedEventFunc();
            }
        };
    }

    private AdRequest CreateAdRequest()
    {
        if (adsTestMode)
        {
            return new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                .AddTestDevice("DF311E2B3A6AA51AB182C5C071A44BDA")
                .AddTestDevice("4131E846ED228036FF9DFB811D438C55")
                .TagForChildDirectedTreatment(false)
                .Build();
        }
        else
        {
            return new AdRequest.Builder().TagForChildDirectedTreatment(false).Build();
        }
    }

    public void LoadAdBanner()
    {
        if (m_bAdmobInited)
        {
            string adUnitId = "unused";
#if UNITY_ANDROID
        adUnitId = AndroidAdUnitId;
#elif UNITY_IOS
        adUnitId = IOSAdUnitId;
#endif
            if (null != m_BannerView)
            {
                m_BannerView.Destroy();
            }
            m_BannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            m_BannerView.LoadAd(CreateAdRequest());
        }
    }

    public bool ShowAds(bool isv4vc)
    {
        if (m_bVungleAdInited && !isv4vc)
        {
            int length = placementId.Length;
            for (int i = 0;length > i ;i++)
            {
                if (Vungle.isAdvertAvailable(placementId[i]))
                {
                    Vungle.playAd(placementId[i]);
                    return true;
                }
            }
        }

        // Unity Ads
        if (m_bUnityAdInited)
        {
            if (isv4vc && string.IsNullOrEmpty(unity_PlacementId))
            {
                return false;
            }

            StartCoroutine(ShowUnityAdWhenReady(isv4vc));
            return true;
        }
        
        return false;
    }

    // Unity Ads
    IEnumerator ShowUnityAdWhenReady(bool isv4vc)
    {
        float waitTime = 0f;
        while (!(isv4vc ? Advertisement.IsReady(unity_PlacementId) : Advertisement.IsReady()))
        {
            yield return null;
            waitTime += Time.deltaTime;
            if (3f <= waitTime)
            {
                break;
            }
        }

        if (3f > waitTime)
        {
            if (isv4vc)
            {
                Advertisement.Show(unity_PlacementId, m_showOpt);
            }
            else
            {
                Advertisement.Show();
            }
        }

        yield return null;
    }
}
