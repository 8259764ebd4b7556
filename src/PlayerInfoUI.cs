/*
 * In-match HUD for the player's car: it listens for score, health and settlement events and shows
 * speed, health, kill count and kill-streak popups. Start finds the active car under the
 * PlayerController-tagged object, equips its saved weapon and reads limits from the save file
 * through DataManager. The exit, retry and ad-reward paths write coin, stamina and task progress
 * into the static SeriData fields and then save them. Every value they read from the file is the
 * one last saved, not anything earned in this match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PlayerInfoUI : MonoBehaviour
{
    //Debugger复活
    public Transform reset;
    
    /// <summary>
    /// Points, not raw kills: each kill adds 1, or 2 during a long streak, the boss adds 20 more,
    /// and settlement pays 10 coins per point.
    /// </summary>
    private int killCount;//击杀数
    private Text killCont_text;//击杀数显示文本
    
    private int playerHp;//玩家血量
    public Slider hpSlider;//血量滑动条
    
    private CarController carController;
    private Transform playerParent;
    public Transform speed_slider;
    private Slider slider;//速度条
    private float maxSpeed;

    [Header("Settlement")]
    public Transform settlement;//结算图标
    public Text js_killCount;//结算击杀数
    public Text js_getCoin;//结算金币数
    /// <summary>
    /// Set only by the rewarded-ad callback; it multiplies the coin payout by 5, so 12 points pay
    /// 600 instead of 120.
    /// </summary>
    private bool isDoubleGet;//双倍领取

    public Transform tlbz;//体力不足详情
    public Transform doubleCoin; //双倍金币
    public Transform jieSuan;//结算提示
    public Transform ad_mask;//广告遮罩

    /// <summary>
    /// Seconds since the last kill; ShowKill zeroes it, and Update ends the streak once it reaches
    /// 6.
    /// </summary>
    private float killTime;//计算多少秒没有击杀
    /// <summary>
    /// Length of the current streak, used for the popup text and by AddScore to award double
    /// points.
    /// </summary>
    private int count;//获取的连杀数

    public Transform showKillPos;//显示连杀数的位置
    public Transform cameraNote;//摄像视角更改提示
    //任务信息
    //是否击败了boss 如果击败了，在玩家结算后给予奖励
    public static bool isBossDie;
    //是否获得了一辆车 如果获得了，在玩家结算后给予奖励
    public static bool isGetCar;

    /// <summary>
    /// Registering in Awake puts the handlers in place before any Start in the loaded scene can
    /// raise these events.
    /// </summary>
    private void Awake()
    {
        EventCenter.AddListener(EType.AddScore, AddScore);
        EventCenter.AddListener(EType.ShowPlayerHp, ShowPlayerHp);
        EventCenter.AddListener(EType.Settlement, Settlement);
    }

    // Use this for initialization  
    void Start()
    {
        // The saved cameraMode is an index into cameraNote's children; ToJson turns the JsonData
        // number back into text so int.Parse can read it, so a value of 1 shows the second child.
        cameraNote.GetChild(int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["cameraMode"]))).gameObject.SetActive(true);
        // The counter text is the first child of the child named killNumberNumbe, so that name
        // must match the hierarchy exactly.
        killCont_text = transform.Find("killNumberNumbe").GetChild(0).GetComponent<Text>();

        //得到玩家载具父节点
        playerParent = GameObject.FindGameObjectWithTag("PlayerController").transform;
        //得到读取速度的数据滑块
        slider = speed_slider.GetComponent<Slider>();

        // The first active child is taken as the car in use, and its sibling index serves as its
        // id in the saved tables.
        for (int i = 0; i < playerParent.childCount; i++)
        {
            if (playerParent.GetChild(i).gameObject.activeSelf)
            {
                //选中的物体为玩家当前使用的汽车
                carController = playerParent.GetChild(i).GetComponent<CarController>();
                SelectWeapon();
                break;
            }
        }
        var data = DataManager.Instance.ToJsonData();
        // Top speed is the car's base speed plus its speed upgrade level; with the default save,
        // car 1 at level 0 gives 210 + 0 = 210.
        maxSpeed = float.Parse(JsonMapper.ToJson(data["cars"][carController.transform.GetSiblingIndex()]["speedBase"])) +
            float.Parse(JsonMapper.ToJson(data["keyValuePairs"][carController.transform.GetSiblingIndex().ToString()]["speedLevel"]));

        //玩家血量初始化
        if (carController)
        {
            // Both value and maxValue start at the car's HP, so the bar begins full.
            hpSlider.value = hpSlider.maxValue = carController.transform.GetComponent<CarUseControl>().HP;
        }
    }

    void Update()
    {
        //速度实时更新
        ShowSpeed();
        killTime += Time.deltaTime;
        // After 6 seconds without a kill the streak drops to 0, and the next kill starts again at
        // 1.
        if (killTime >= 6)
        {
            count = 0;
        }
    }

    /// <summary>
    /// Removes the same three listeners Awake added, so these events stop reaching this component
    /// once it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        EventCenter.RemoveListener(EType.AddScore, AddScore);
        EventCenter.RemoveListener(EType.ShowPlayerHp, ShowPlayerHp);
        EventCenter.RemoveListener(EType.Settlement, Settlement);
    }

    //选择武器
    public void SelectWeapon()
    {
        //得到显示该小车选中的武器
        Transform gunTran = carController.transform.Find("weapons");
        // Hides all five weapon slots first so that at most one stays visible; the car's weapons
        // object needs at least five children.
        for (int i = 0; i < 5; i++)
        {
            gunTran.GetChild(i).gameObject.SetActive(false);
        }
        int id = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureCar"]));
        // sureWeaponId is keyed by the selected car id as a string. A value of -1 means nothing is
        // equipped and leaves every slot hidden; any other value shows the child with that index.
        if(int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureWeaponId"][id.ToString()]))!=-1)
        {
            gunTran.GetChild(int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureWeaponId"][id.ToString()]))).gameObject.SetActive(true);
        }
    }
    //小车复位
    public void CarReset()
    {
        // Puts the car back at its parent's position with zero rotation, then turns it to face
        // along its current velocity.
        carController.transform.position = playerParent.position;
        carController.transform.rotation = Quaternion.Euler(0, 0, 0);
        carController.transform.forward = carController.GetComponent<Rigidbody>().velocity.normalized;
    }

    //显示连杀
    public void ShowKill()
    {
        // The timer is reset and the streak increased before the popup is built, so the first kill
        // of a streak shows 1.
        killTime = 0;
        count++;
        GameObject go = ObjectPoolController.Instance.Spawn("FPX/ShowKill");
        go.transform.SetParent(showKillPos);
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<Text>().text = count + "连杀";
        StartCoroutine(ShowKillCountStop(go));
    }

    IEnumerator ShowKillCountStop(GameObject go)
    {
        // Slides the popup right by half the screen width plus its own width in 0.1 s, then scales
        // it to 2x over 0.5 s.
        go.transform.DOLocalMoveX(go.transform.localPosition.x + Screen.width / 2 + go.GetComponent<RectTransform>().sizeDelta.x, 0.1f).OnComplete(() =>
        {
            go.transform.DOScale(new Vector3(2f, 2f, 2f), 0.5f).SetLoops(1, LoopType.Restart);
        });
        yield return new WaitForSeconds(0.5f);
        // After half a second the popup slides past the right screen edge, and its scale goes back
        // to 1 once it arrives.
        go.transform.DOLocalMoveX(Screen.width + go.GetComponent<RectTransform>().sizeDelta.x * 2f + 50, 0.2f).OnComplete(() =>
        {
            go.transform.localScale = new Vector3(1, 1, 1);
        });
    }

    //退出游戏
    public void ExitGame()
    {
        Js_ExitGame();
    }

    //显示玩家实时血量
    public void ShowPlayerHp()
    {
        if (carController)
        {
            hpSlider.value = carController.transform.GetComponent<CarUseControl>().HP;
        }
    }

    public void AddScore()
    {
        // The streak count is read before ShowKill increases it, so kills 1 to 6 of a streak add 1
        // point each and the 7th onward add 2.
        killCount += count >= 6 ? 2 : 1;
        if (isBossDie)
        {
            // Adds 20 kills, which is worth 200 coins at settlement. The boss kill also marks the
            // boss task, which is saved with the settlement, and clears the flag so that later
            // kills, in this match or the next, score alone.
            killCount += 20;
            SeriData.isKillBoss = true;
            isBossDie = false;
            // Slides the KillBoss banner, a sibling of this object, off the right edge over 10
            // seconds at a constant speed.
            Transform boss = transform.parent.Find("KillBoss");
            boss.DOLocalMoveX(Screen.width + boss.GetComponent<RectTransform>().sizeDelta.x, 10).SetEase(Ease.Linear);
        }
        killCont_text.text = killCount.ToString();
        // ShowKill has to come after scoring so that this kill counts toward the next one's
        // doubling.
        ShowKill();
    }

    //显示速度滑块
    public void ShowSpeed()
    {
        float speed = carController.CurrentSpeed;
        // The raw speed is written every frame, and the slider clamps it to its own range.
        slider.value = speed;
    }

    //结算
    public void Settlement()
    {
        settlement.gameObject.SetActive(true);
        js_killCount.text = killCount.ToString();
        // Shows the base payout of 10 coins per point; the 5x ad bonus changes only what
        // Js_ExitGame saves, not this text.
        js_getCoin.text = (killCount * 10).ToString();
    }

    //任务系统控制
    void TaskController()
    {
        //任务(8)  击败boss  
        if (isBossDie && !bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isKillBoss"])))
        {
            SeriData.isKillBoss = true;
        }
        //击杀数
        SeriData.totalKill += killCount;
        // totalKill and maxKill take points rather than kills, so streak doubles and the boss
        // bonus count toward both.
        if(SeriData.maxKill<killCount)
        {
            SeriData.maxKill = killCount;
        }
    }

    //退游戏按钮
    public void Js_ExitGame()
    {
        // LoadScene finishes on a later frame, so the coin, task and save steps below still run
        // here.
        SceneManager.LoadScene(2);
        // New total is the saved coin plus this match's payout: 10 per point, or 50 per point
        // after the ad reward, so 8 points add 80 or 400.
        SeriData.coin = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"])) + (isDoubleGet?killCount * 10*5:killCount * 10);
        SeriData.getCoin = isDoubleGet ? killCount * 10 * 5 : killCount * 10;
        if (Time.timeScale!=1)
        {
            Time.timeScale = 1;
        }
        TaskController();
        // TaskController runs before this save so task progress goes into the same write as the
        // coins.
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
    }

    //继续挑战 扣除体力
    public void FightingAgain()
    {
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        // With no stamina left, retry is refused: the settlement hint hides, the low-stamina panel
        // shows and a stamina ad is preloaded.
        if (int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"])) <= 0)
        {
            //重新拉取广告
            ADManager.Instance.PreLoad(ADController.codeIdPp);
            jieSuan.gameObject.SetActive(false);
            tlbz.gameObject.SetActive(true);
            return;
        }
        settlement.gameObject.SetActive(false);
        SceneManager.LoadScene(3);
        // A retry costs one stamina point and still pays this match's coins, at 10 per point or 50
        // with the ad bonus.
        SeriData.physicalPower = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"])) - 1;
        SeriData.coin = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"])) + (isDoubleGet ? killCount * 10 *5: killCount * 10);
        TaskController();
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());

    }

    //双倍领取
    public void DoubleGetCoin()
    {
        // Preloads the coin ad while the offer is shown, so GetDoubleCoin can play it.
        doubleCoin.gameObject.SetActive(true);
        jieSuan.gameObject.SetActive(false);
        //重新拉取广告
        ADManager.Instance.PreLoad(ADController.codeIdCoin);
    }
    //观看视频 领取双倍金币
    public void GetDoubleCoin()
    {
        //广告初始化失败
        if (RewardAD.Instance.RewardAd == null)
        {
            ad_mask.gameObject.SetActive(true);
        }
        // The callback sets the 5x flag before calling Js_ExitGame, so the saved coin includes the
        // bonus.
        ADManager.Instance.ShowRewardAD(() =>
        {
            isDoubleGet = true;
            doubleCoin.gameObject.SetActive(false);
            jieSuan.gameObject.SetActive(true);
            Js_ExitGame();
        });
    }
    //点击双倍金币(-)
    public void OnClickCoinNo()
    {
        doubleCoin.gameObject.SetActive(false);
        jieSuan.gameObject.SetActive(true);
    }

    //观看视频 获得体力
    public void GetPhysicalPower()
    {
        //广告初始化失败
        if (RewardAD.Instance.RewardAd == null)
        {
            ad_mask.gameObject.SetActive(true);
        }
        ADManager.Instance.ShowRewardAD(GetPhysicalSuccess);
    }
    //观看视频 广告成功播放 获得体力
    public void GetPhysicalSuccess()
    {
        // Adds 10 to the saved stamina and saves right away; the save after getPp and the one
        // inside Js_ExitGame rewrite the same file with the later state.
        SeriData.physicalPower = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"])) + 10;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        tlbz.gameObject.SetActive(false);
        doubleCoin.gameObject.SetActive(false);
        jieSuan.gameObject.SetActive(true);
        // getPp is set after the first save, so only the two later writes include it.
        SeriData.getPp = 10;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        Js_ExitGame();
    }

    //点击获得体力
    public void OnClickNo()
    {
        // Declining the stamina ad goes back to the settlement hint without leaving the match.
        tlbz.gameObject.SetActive(false);
        jieSuan.gameObject.SetActive(true);
    }

}
