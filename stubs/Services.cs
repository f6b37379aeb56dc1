// Stand-ins for the outside services the game calls: Unity Analytics, Unity Ads, Google Mobile Ads,
// Google Play Games and Vungle. No ad, sign-in or analytics server is reached: each call the user
// would notice is printed as one line, and the ads report that they were watched to the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Print("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select((KeyValuePair<string, object> p) => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool s_Initialized;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            s_Initialized = true;
        }

        public static bool IsReady()
        {
            return s_Initialized;
        }

        /// <summary>Every placement is ready once Initialize is done.</summary>
        public static bool IsReady(string placementId)
        {
            return s_Initialized;
        }

        public static void Show()
        {
            Engine.Print("Unity ad shown");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Print("Unity ad shown: " + placementId);
            // The callback runs before Show returns, always with Finished; Unity calls it once the
            // ad closes, with the real result.
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class BannerView
    {
        private readonly string m_AdUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_AdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Engine.Print("Banner loaded: " + m_AdUnitId);
        }

        public void Show()
        {
            Engine.Print("Banner shown");
        }

        public void Hide()
        {
            Engine.Print("Banner hidden");
        }

        public void Destroy()
        {
            Engine.Print("Banner destroyed");
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Engine.Print(string.Format("Achievement {0}: {1}%", achievementID, progress));
            // The callback always gets true, signed in or not; the real platform can report
            // failure.
            callback?.Invoke(true);
        }
    }
}

public class AdFinishedEventArgs : EventArgs
{
}

/// <summary>Every placement given to init has an ad once init is done.</summary>
public static class Vungle
{
    private static string[] s_Placements = new string[0];

    public static event Action onInitializeEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appId, string[] placements)
    {
        s_Placements = placements;
        onInitializeEvent?.Invoke();
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return Array.IndexOf(s_Placements, placementId) >= 0;
    }

    public static void playAd(string placementId)
    {
        Engine.Print("Vungle ad shown: " + placementId);
        // The finished event fires before playAd returns; the real plugin raises it after the ad
        // closes.
        onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs());
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
