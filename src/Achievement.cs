/*
 * Each task panel in a task list is named by its task index, and this class checks that task's
 * saved progress and handles claiming its coin reward. Start caches the child widgets and then
 * runs OpenTaskPanle and MeetTask once. Both run again whenever EventCenter raises the matching
 * event. MeetTask reads progress from DataManager's JSON and hides the mask once the goal is met.
 * OpenTaskPanle hides the mask and the claim button for a task already claimed. GetAcCoin adds the
 * reward to SeriData.coin, marks the task claimed in SeriData.isTask and saves the serialized
 * data.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
/// <summary>
/// 任务管理
/// </summary>
public class Achievement : MonoBehaviour
{
    private Text award_text;//奖励文本
    private Button ac_btn;//领取
    /// <summary>
    /// This overlay stays active until a goal check or a claim deactivates it.
    /// </summary>
    private Transform mask;
    public Transform openTsak_btn;
    /// <summary>
    /// Assigned in the Inspector, and rewritten with the new coin total after each claim.
    /// </summary>
    public Text coin;
    private Text target_text;
    private void Awake()
    {
        // These listeners stay registered from Awake until OnDestroy removes them, so a destroyed
        // panel is not called.
        EventCenter.AddListener(EType.OpenTaskPanle, OpenTaskPanle);
        EventCenter.AddListener(EType.MeetTask, MeetTask);
    }
    // Start is called before the first frame update
    void Start()
    {
        // These lookups expect children named award_text, Button, mask and target_text.
        award_text = transform.Find("award_text").GetComponent<Text>();
        ac_btn = transform.Find("Button").GetComponent<Button>();
        ac_btn.onClick.AddListener(GetAcCoin);
        mask = transform.Find("mask");
        target_text = transform.Find("target_text").GetComponent<Text>();
        OpenTaskPanle();
        MeetTask();
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EType.OpenTaskPanle, OpenTaskPanle);
        EventCenter.RemoveListener(EType.MeetTask, MeetTask);
    }
    /// <summary>
    /// 打开每个任务 更新任务状态
    /// </summary>
    public void OpenTaskPanle()
    {
        // The GameObject name is the task index, so a panel named "3" reads isTask[3]. The JSON
        // value is turned back into text so that bool.Parse can read true or false. An unclaimed
        // task is left unchanged.
        if (bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isTask"][int.Parse(transform.name)])))
        {
            mask.gameObject.SetActive(false);
            ac_btn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 领取金币奖励
    /// </summary>
    public void GetAcCoin()
    {
        // The reward is parsed from the displayed text, so award_text must hold a plain integer;
        // "200" adds 200 coins.
        int counts = int.Parse(award_text.text);
        SeriData.coin += counts;
        coin.text = SeriData.coin.ToString();
        // Setting this flag before saving makes OpenTaskPanle treat the task as claimed after the
        // data is loaded again.
        SeriData.isTask[int.Parse(transform.name)] = true;
        mask.gameObject.SetActive(false);
        ac_btn.gameObject.SetActive(false);
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
    }
    /// <summary>
    /// 判断是否有达到任务目标
    /// </summary>
    public void MeetTask()
    {
        // Indexes 0 to 13 each map to one goal; any other index leaves the panel unchanged.
        switch (int.Parse(transform.name))
        {
            case 0:
                //连续登录2天
                Online(2);
                break;
            case 1:
                //连续登录7天
                Online(7);
                break;
            case 2:
                //累计击杀50个小车
                TotalKill(50);
                break;
            case 3:
                //累计击杀100个小车
                TotalKill(100);
                break;
            case 4:
                //累计击杀500个小车
                TotalKill(500);
                break;
            case 5:
                //解锁1个武器
                WeaponUnLock(bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isFirstWeapon"])));
                break;
            case 6:
                //解锁小车3种武器
                WeaponUnLock(bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isCarAllWeapon"])));
                break;
            case 7:
                //关卡内击杀连击10次  最大击杀数
                MaxKill(10);
                break;
            case 8:
                //关卡内击杀连击15次
                MaxKill(15);
                break;
            case 9:
                //关卡内击杀连击20次
                MaxKill(20);
                break;
            case 10:
                //关卡内击杀连击30次
                MaxKill(30);
                break;
            case 11:
                //关卡内击杀连击50次
                MaxKill(50);
                break;
            case 12:
                //关卡内击杀连击100次
                MaxKill(100);
                break;
            case 13:
                //成功击杀一次BOSS车
                KillBoss(bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isKillBoss"])));
                break;
                
        }
    }
    private void TotalKill(int count)
    {
        // Progress is shown as current/target, for example 37/50. The count is not capped, so 120
        // kills against a target of 100 shows 120/100, and the mask is hidden.
        int totalCounts = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["totalKill"]));
        target_text.text = totalCounts + "/" + count.ToString();
        if (totalCounts >= count)
        {
            mask.gameObject.SetActive(false);
        }
    }
    private void MaxKill(int count)
    {
        // This uses the same pattern as TotalKill, but with the best in-level kill streak stored
        // under maxKill.
        int maxKillCounts = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["maxKill"]));
        target_text.text = maxKillCounts + "/" + count.ToString();
        if ( maxKillCounts >= count)
        {
            mask.gameObject.SetActive(false);
        }
    }
    private void WeaponUnLock(bool isUnlockWeapon)
    {
        // Flag-based goals write no progress text; only the mask changes.
        if (isUnlockWeapon)
        {
            mask.gameObject.SetActive(false);
        }
    }
    private void Online( int continueDays)
    {
        // The stored number of consecutive login days is compared with the required count.
        int hasContinueDays = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["hasContinueDays"]));
        target_text.text = hasContinueDays + "/" + continueDays;
        if (hasContinueDays >= continueDays)
        {
            mask.gameObject.SetActive(false);
        }
    }
    private void KillBoss( bool isKillBoss)
    {
        if (isKillBoss)
        {
            mask.gameObject.SetActive(false);
        }
    }
}
