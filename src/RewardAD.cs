/*
 * Singleton that requests a rewarded video ad and keeps, in RewardAd, whatever the load callback
 * last delivered.
 */
using RewardedAds;

/// <summary>
/// 激励视频：保存已加载的广告，没有加载时为 null
/// </summary>
public class RewardAD : MonoSingleton<RewardAD>
{
    public RewardVideoAd RewardAd;

    //加载广告
    public void LoadRewardAd(string codeId)
    {
        AdNative.LoadRewardVideoAd(codeId, ad => RewardAd = ad);
    }
}
