/// <summary>
/// 激励视频广告位
/// </summary>
public class ADController
{
    //看广告得金币
    public static string codeIdCoin = "reward_coin";
    //看广告得体力
    public static string codeIdPp = "reward_pp";
}
