using System;
using UnityEngine;

/// <summary>
/// 广告管理：预加载和播放激励视频
/// </summary>
public class ADManager : MonoSingleton<ADManager>
{
    //预加载广告
    public void PreLoad(string codeId)
    {
        RewardAD.Instance.LoadRewardAd(codeId);
    }

    //播放广告，获得奖励后回调
    public void ShowRewardAD(Action callback)
    {
        if (RewardAD.Instance.RewardAd == null)
        {
            Debug.Log("Reward ad is not loaded");
            return;
        }
        // An ad is shown once, so it is cleared before it plays.
        var ad = RewardAD.Instance.RewardAd;
        RewardAD.Instance.RewardAd = null;
        ad.ShowRewardVideoAd(callback);
    }
}
