// Plain stand-in for the Appodeal ads SDK. There is no network, so no ad loads by itself: only
// MarkLoaded, a stand-in-only call for the host and tests, makes one ready.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        static readonly HashSet<int> loaded = new HashSet<int>();
        static Action rewardedVideoFinished;

        public static void MarkLoaded(int adType) => loaded.Add(adType);

        public static bool isLoaded(int adType) => loaded.Contains(adType);

        // The listener told when a rewarded video has been watched to the end.
        public static void setRewardedVideoCallbacks(Action finished) => rewardedVideoFinished = finished;

        // Uses a loaded ad up; a rewarded video is watched to the end.
        public static bool show(int adType)
        {
            bool shown = loaded.Remove(adType);
            Debug.Log("Appodeal: show " + (adType == INTERSTITIAL ? "interstitial" : "rewarded video") + (shown ? "" : ", none loaded"));
            if (shown && adType == REWARDED_VIDEO)
            {
                rewardedVideoFinished?.Invoke();
            }
            return shown;
        }
    }
}
