// Stand-in for a rewarded-video ad network (namespace RewardedAds): an ad loads at once for any
// slot id, and showing it plays to the end and reports the reward. No network, no real ads.
using System;
using UnityEngine;

namespace RewardedAds
{
    public class RewardVideoAd
    {
        public string CodeId { get; }
        public RewardVideoAd(string codeId) { CodeId = codeId; }

        /// <summary>Plays the ad to its end, then reports the reward.</summary>
        public void ShowRewardVideoAd(Action onRewardVerify)
        {
            Debug.Log("Ad: rewarded video " + CodeId + " played to the end");
            onRewardVerify();
        }
    }

    public static class AdNative
    {
        public static void LoadRewardVideoAd(string codeId, Action<RewardVideoAd> onLoaded)
        {
            Debug.Log("Ad: rewarded video " + codeId + " loaded");
            onLoaded(new RewardVideoAd(codeId));
        }
    }
}
