/*
 * Runs the garage screen. The player slides between cars, sees each car's base, upgraded and
 * weapon-boosted stats, and spends coins on stat upgrades, cars and weapons. It also opens
 * reward-ad popups for coins, stamina and weapons. Writes go to the static SeriData and are saved
 * with DataManager.Instance.SaveJsonString; reads come back through
 * DataManager.Instance.ToJsonData and are parsed field by field with JsonMapper.ToJson. Per-car
 * base and max stats come from the Save built in Start, and carId, selectCar and weaponIndex must
 * be set before any stat method runs. Five overlay panels block one another, and OnClickNo closes
 * whichever is open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using LitJson;

/// <summary>
/// Garage screen controller. Its direct children are the cars in order: child index equals carId,
/// and each child's name parses to the same index used for save.cars and the save keys, so reordering
/// children breaks every lookup.
/// </summary>
public class CarData : MonoBehaviour
{
    /// <summary>
    /// Built and filled in Start. Its cars list is indexed by car number and supplies base stats,
    /// max stats, attack and unlock price.
    /// </summary>
    private Save save;
    /// <summary>
    /// Index of the shown car among this object's children. SelectCar keeps it between 0 and 5, and
    /// as a string it keys isUse, isWeapon and sureWeaponId.
    /// </summary>
    public int carId; //car的ID
    /// <summary>
    /// Child transform at carId. Its name parsed as an int indexes save.cars and keys keyValuePairs
    /// and isUse, so it is reassigned whenever carId changes.
    /// </summary>
    private Transform selectCar; //当前选择的小车
    
    [Header("Slider")]
    public Slider baseHp_red;//红色部分初始化的值----小车基础HP属性值
    
    public Slider levelHp_green;//当前等级数据-HP等级的值
    
    public Slider baseSpeed_red;//小车基础速度属性值
    
    public Slider levelSpeed_green;
    
    public Slider baseAspeed_red;
    
    public Slider levelAspeed_green;
    
    public Slider baseWeight_red;
    
    public Slider levelWeight_green;
    
    public Slider baseContro_red;
    
    public Slider levelContro_green;
    
    /// <summary>
    /// The defense pair gets a fixed 8 plus the weapon's defense bonus, and the attack pair gets
    /// the car's atk plus the weapon's atk bonus, both taken from weaponPro at weaponIndex.
    /// </summary>
    public Slider baseDefense;//基础的防御值
    
    public Slider weaponDefense;//武器加成的防御值
    
    public Slider baseAtk;  //基础的攻击力
    
    public Slider weaponAtk;//武器加成的攻击力
    [Header("Text")]
    public Text hp_current;//当前为等级增长到的值

    public Text speed_current;
    
    public Text aSpeed_current;
    
    public Text weight_current;

    public Text contro_current;
    
    public Text defense;//防御
    
    public Text atk;//攻击力
    
    [Header("Button")]
    public GameObject hp_button;
    
    public GameObject speed_button;
    
    public GameObject aSpeed_button;

    public GameObject weight_button;
    
    public GameObject contro_button;
    
    [Header("Other")]
    public Text coin;
    
    public Text physicalPower;

    [Header("ad")]
    public Transform aD_mask;//广告遮罩
    
    /// <summary>
    /// Together with levelFull, these panels form a group: each Show method opens its panel only
    /// while all five are inactive.
    /// </summary>
    public Transform getCoin;

    public Transform getPhysicalPower;
    
    public Transform getCoinSelf;
    
    public Transform getWeapon;

    public Transform levelFull;

    /// <summary>
    /// Shown while adCount is above zero, and hidden in Start and GetCoinSuccess once it drops to
    /// zero or below.
    /// </summary>
    public Transform gantan_ad;

    public Transform gantan_task;//有任务可领取时的感叹提示

    /// <summary>
    /// Each child must have "mask" and "Button" children, which GanTanController reads.
    /// </summary>
    public Transform tsak;
    
    public Transform achievement;

    [Header("SureOrUnlick")]
    public Transform sure;//确定车辆按钮
    
    public Transform unlock;//购买车辆解锁按钮
    
    [Header("Setting")]
    public Transform setting;
    /// <summary>
    /// Loaded from the saved yyAudio and yxAudio values when the settings panel opens, and written
    /// back by SaveAudioInfo.
    /// </summary>
    public Slider yy_slider;
    public Slider yx_slider;
    
    /// <summary>
    /// Set to false for the 0.3 s slide tween, so taps during a slide cannot change carId again.
    /// </summary>
    private bool isSlide = true;//是否滑动
    /// <summary>
    /// Viewed weapon slot, from 0 to 4. It keys weaponPro and the weaponN and priceN fields of
    /// isWeapon.
    /// </summary>
    private int weaponIndex;
    
    public Text shuXin;
    public Transform jieSuo_button;
    public Text price;// 标签
    /// <summary>
    /// Both texts show the remaining adCount and are refreshed in Start and after each coin ad.
    /// </summary>
    public Text[] todayGetCoinCount=new Text[2];
    void Start()
    {
        // Must run before InitObject, which zeroes getCoin and getPp, so each pending reward is
        // announced once and then cleared.
        ShowGetNum();
        // Sets carId from the saved confirmed car, which the next line needs in order to pick
        // selectCar.
        OnSureCar();
        selectCar =  transform.GetChild(carId); //首次开开始游戏时默认的小车
        // save.cars supplies the static per-car base and max stats; it must exist before
        // MuchCarProperty, IsHideButton and UnLockCar index into it.
        save=new Save();
        save.InitData();
        // Calls ToSeriData, zeroes the pending rewards and saves, before the later steps that
        // modify SeriData and save it again.
        InitObject();
        // A count of zero changes nothing but still rewrites the save and refreshes the coin and
        // stamina texts.
        ReduceCoin(0);//初始金币显示
        ReducePhysicalPower(0);//初始化体力
        ShowSureOrUnlock();
        // Sets weaponIndex, which the stat methods below read for weaponPro bonuses, so it has to
        // come first.
        InitWeapon();//初始化武器
        MuchCarProperty();//根据初始化的小车，传值初始滑动条的基础值
        MuchCarCurrentText();//根据初始化的小车，赋值当前滑动的Text
        IsHideButton();
        GetDateTime.instance.GetNetOrLocalTime();
        // The counter texts show the raw JSON of adCount.
        todayGetCoinCount[0].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
        todayGetCoinCount[1].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
        gantan_ad.gameObject.SetActive(true);
        if (SeriData.adCount<=0)
        {
            gantan_ad.gameObject.SetActive(false);
        }
        GanTanController();
        achievement.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// 显示获取的奖励
    /// </summary>
    private void ShowGetNum()
    {
        // Pending reward amounts stored in the save. A nonzero amount is announced through the
        // levelFull toast; parsing throws if the field is not an integer.
        int coin = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["getCoin"]));
        if (coin!=0)
        {
            ShowLevelFull("金币"+coin);
        }
        int pp = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["getPp"]));
        if (pp!=0)
        {
            ShowLevelFull("体力"+ 10);
        }
    }
    
     /// <summary>
     /// 设置界面
     /// </summary>
     public void Setting()
     {
         setting.gameObject.SetActive(true);
         JsonData jsonData = DataManager.Instance.ToJsonData();
         // Slider values come straight from the saved floats.
         yy_slider.value = float.Parse(JsonMapper.ToJson(jsonData["yyAudio"]));
         yx_slider.value = float.Parse(JsonMapper.ToJson(jsonData["yxAudio"]));
    }
    /// <summary>
    /// 退出设置界面
    /// </summary>
     public void ExitSetting()
     {
         setting.gameObject.SetActive(false);
     }
    /// <summary>
    /// 保存设置信息
    /// </summary>
     public void SaveAudioInfo()
     {
         // The values are written to SeriData and saved before the broadcast, so listeners to
         // SettingYyVolume can read the new volume.
         SeriData.yyAudio = yy_slider.value;
         SeriData.yxAudio = yx_slider.value;
         DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
         ExitSetting();
         EventCenter.Broadcast(EType.SettingYyVolume);
     }
    /// <summary>
    /// 恢复上次离开时候的小车位置
    /// </summary>
    public void OnSureCar()
    {
        // Cars sit 20 units apart. Shifting the container by 20 times the confirmed index (60 for
        // car 3) reproduces the offset that SelectCar builds one step at a time.
        int sureCar = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureCar"]));
        carId = sureCar;
        transform.position =new Vector3(transform.position.x+20*sureCar ,transform.position.y,transform.position.z);//移动到原来的位置
        
        //解决确定的图片显示
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).Find("jt").gameObject.SetActive(false);
        }
        Transform jt = transform.GetChild(sureCar).Find("jt");
        jt.gameObject.SetActive(true);
        // Starts an endless yoyo bob of 0.1 units every 0.5 s on the marker.
        jt.DOMoveY(jt.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
    /// <summary>
    /// 选择小车
    /// </summary>
    /// <param name="i">-1左侧的小车 1右侧的小车</param>
    public void SelectCar(int i)
    {
        // i of -1 moves to the next higher carId and slides the container +20; i of 1 moves down
        // and slides -20. Once the first branch runs, isSlide is false, so the second cannot fire
        // in the same call. carId stops at 5 and at 0.
        if (isSlide&&i==-1&&carId!=5) //如果当前滑动处于可用&选择的是右侧  小车ID不能为最大的小车
        {
            selectCar = transform.GetChild(++carId);
            isSlide = false;
            transform.DOMoveX(transform.position.x +20, 0.3f).SetEase(Ease.Linear).OnComplete(()=>
            {
                isSlide = true;
            });
        }
        if (isSlide&&i==1&&carId!=0) //如果当前滑动处于可用&选择的是左侧  小车ID不能为最小的小车
        {
            selectCar = transform.GetChild(--carId);
            isSlide = false;
            transform.DOMoveX(transform.position.x -20, 0.3f).SetEase(Ease.Linear).OnComplete(()=>
            {
                isSlide = true;
            });
        }
        // These refreshes run on every call, even when a slide was blocked or a bound was reached.
        IsHideButton();//根据当前小车的属性是否满级来显示增长按钮
        ShowSureOrUnlock();
        ResetRotation();//重置其他的小车旋转方向
        // Must come before MuchCarProperty because it sets weaponIndex for the new car, and the
        // stat bonuses are read at that index.
        ChangeCarWeaponInit();//切换小车时进行武器初始化
        MuchCarProperty();//根据当前选择的小车，传值初始滑动条的基础值
        MuchCarCurrentText();//根据当前选择的小车，赋值当前滑动的Text
    }
    /// <summary>
    /// 重置小车方向
    /// </summary>
    public void ResetRotation()
    {
        // Turns every car back to 220 degrees around Y, whichever one is selected.
        int carCount = transform.childCount;
        Vector3 des = new Vector3(0, 220, 0);
        for (int i = 0; i < carCount; i++)
        {
            transform.GetChild(i).rotation = Quaternion.Euler(des);
        }
    }
    /// <summary>
    /// 物体初始化
    /// </summary>
    public void InitObject()
    {
        // Clears the pending reward amounts after ShowGetNum has shown them.
        DataManager.Instance.ToSeriData();
        SeriData.getCoin = 0;
        SeriData.getPp = 0;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
    }
    /// <summary>
    /// 根据选择的小车初始化小车的所有基础属性
    /// </summary>
    public void MuchCarProperty()
    {
        // Example: with hpBase 100, a saved hpLevel of 20 and a weapon hp bonus of 10, the red HP
        // slider is 100 and the green one is 130.
        baseHp_red.value = save.cars[int.Parse(selectCar.name)].hpBase;
        baseSpeed_red.value = save.cars[int.Parse(selectCar.name)].speedBase;
        baseAspeed_red.value = save.cars[int.Parse(selectCar.name)].aSpeedBase;
        baseWeight_red.value = save.cars[int.Parse(selectCar.name)].weightBase;
        baseContro_red.value = save.cars[int.Parse(selectCar.name)].controBase;
        //****************处理武器方向app的界面显示*************************
        baseDefense.value = 8;
        // Attack indexes save.cars by carId while other stats use selectCar.name; both rely on child
        // name equalling child index.
        baseAtk.value =save.cars[carId].atk;
        // The save is read once here and reused for every level and weapon lookup below.
        JsonData saveData=DataManager.Instance.ToJsonData();
        levelHp_green.value = 
            int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["hpLevel"]))+save.cars[int.Parse(selectCar.name)].hpBase+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["hp"]));
        levelSpeed_green.value = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["speedLevel"]))+save.cars[int.Parse(selectCar.name)].speedBase;
        levelAspeed_green.value=int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["aSpeedLevel"]))+save.cars[int.Parse(selectCar.name)].aSpeedBase; 
        levelWeight_green.value=int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["weihtLevel"]))+save.cars[int.Parse(selectCar.name)].weightBase;
        levelContro_green.value = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["controLevel"]))+save.cars[int.Parse(selectCar.name)].controBase;
        
        // Example: a weapon defense bonus of 3 makes the weapon defense slider 11, against the
        // fixed base of 8.
        weaponDefense.value =8+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["defense"]));
        weaponAtk.value = save.cars[carId].atk+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["atk"]));

    }
    /// <summary>
    /// 根据选择的小车初始化小车当前的属性text值
    /// </summary>
    public void MuchCarCurrentText()
    {
        //将初始属性的值赋给文本类
        JsonData saveData=DataManager.Instance.ToJsonData();
        // Uses the same sums as MuchCarProperty, so each text matches its green slider.
        hp_current.text = 
            (int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["hpLevel"]))+save.cars[int.Parse(selectCar.name)].hpBase+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["hp"]))).ToString();

        speed_current.text = 
            (int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["speedLevel"]))+save.cars[int.Parse(selectCar.name)].speedBase).ToString();

        // Computed in double: a base of 4 at level 0 shows "12.5". A zero sum gives infinity
        // rather than an exception.
        aSpeed_current.text = 
            (50d/(int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["aSpeedLevel"]))+save.cars[int.Parse(selectCar.name)].aSpeedBase)).ToString();

        weight_current.text = 
            (int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["weihtLevel"]))+save.cars[int.Parse(selectCar.name)].weightBase).ToString();

        contro_current.text = 
            (int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["controLevel"]))+save.cars[int.Parse(selectCar.name)].controBase).ToString();
        //武器属性*************
        defense.text =(8+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["defense"]))).ToString();
        //攻击力=技能的攻击力+武器的攻击力
        atk.text = (save.cars[carId].atk+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["atk"]))).ToString();

    }
    /// <summary>
    /// 智能判断是否隐藏增加锁的按钮
    /// </summary>
    public void IsHideButton()
    {
        // Runs on Start and on every car change, so the buttons match the selected car.
        JsonData saveData=DataManager.Instance.ToJsonData();
        
        //当前属性+等级的属性 如果其2个属性进行比较的话，必须等级的属性满了再比较，目前解决方案 当前属性+等级属性
        int hp_current =int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["hpLevel"]))+ save.cars[int.Parse(selectCar.name)].hpBase;
        //HP最大属性
        int hp_max = save.cars[int.Parse(selectCar.name)].hp;

        // Each upgrade button hides once level + base reaches that stat's max in save.cars.
        hp_button.SetActive(!(hp_current >= hp_max));
        
        //同理请同
        double speed_current = float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["speedLevel"]))+ save.cars[int.Parse(selectCar.name)].speedBase;
        
        double speed_max = save.cars[int.Parse(selectCar.name)].speed;
        speed_button.SetActive(!(speed_current >= speed_max));
        
        double aSpeed_current = float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["aSpeedLevel"]))+ save.cars[int.Parse(selectCar.name)].aSpeedBase;
        
        double aSpeed_max = save.cars[int.Parse(selectCar.name)].aSpeed;
        aSpeed_button.SetActive(!(aSpeed_current >= aSpeed_max));
        
        double weight_current = float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["weihtLevel"]))+ save.cars[int.Parse(selectCar.name)].weightBase;
        
        double weight_max = save.cars[int.Parse(selectCar.name)].weight;
        weight_button.SetActive(!(weight_current>= weight_max));
        
        double contro_current = float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["controLevel"]))+ save.cars[int.Parse(selectCar.name)].controBase;
        
        double contro_max = save.cars[int.Parse(selectCar.name)].contro;
        contro_button.SetActive(!(contro_current >= contro_max));
    }
    /// <summary>
    /// 每次增加HP的值，文本显示更新 每升级一次消耗100金币
    /// </summary>
    /// <param name="addHP"></param>
    public void WriteIntoText_HP(int addHP)
    {
        //先判断当前车辆是否解锁，如果解锁则升级，否则提示需要解锁
        if (!GetSelectCarIsUse())
        {
            ShowLevelFull("该车还未解锁,无法升级");
            return;
        }
        JsonData saveData=DataManager.Instance.ToJsonData();
        // The level plus base is checked against the max before any coins are taken.
        int hp_current =int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["hpLevel"])) + save.cars[int.Parse(selectCar.name)].hpBase;
        int hp_max = save.cars[int.Parse(selectCar.name)].hp;
        // Both conditions must hold. Example: with hpBase 100, hpLevel 20, max 130 and 150 coins,
        // the tap costs 100 coins and stores level 20 + addHP.
        if (hp_current<hp_max&& int.Parse(JsonMapper.ToJson(saveData["coin"]))>=100)
        {
            //小于生命值才增加值-------且当前有钱然后才能升级
            ReduceCoin(100); //每升一级减少的钱数
            // The new level is built from saveData, read before ReduceCoin ran. It is written to
            // SeriData and then saved a second time, after ReduceCoin's own save.
            SeriData.keyValuePairs[selectCar.name].hpLevel= int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["hpLevel"])) + addHP;//触发对应车辆（value）的hp值变化
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            // Reread after saving, so the slider shows the stored level.
            JsonData exchange = DataManager.Instance.ToJsonData();
            levelHp_green.value = int.Parse(JsonMapper.ToJson(exchange["keyValuePairs"][selectCar.name]["hpLevel"]))+save.cars[int.Parse(selectCar.name)].hpBase+int.Parse(JsonMapper.ToJson(saveData["weaponPro"][weaponIndex.ToString()]["hp"]));

            this.hp_current.text = levelHp_green.value.ToString();
            // Uses the value from before this tap plus the step, so the button hides on the tap
            // that reaches max.
            if ((hp_current + addHP) >= hp_max)
            {
                hp_button.SetActive(false);
            }
        }
        else
        {
            // When the stat is below max but coins are short, the coin ad popup opens; a maxed
            // stat does nothing.
            if(hp_current<hp_max)
            {
                ShowGetCoin();
            }
        }
    }
    /// <summary>
    /// 每次增加速度值，文本显示更新 每升级一次消耗100金币
    /// </summary>
    public void WriteIntoText_Speed(int addSpeed)
    {
        if (!GetSelectCarIsUse())
        {
            ShowLevelFull("该车还未解锁,无法升级");
            return;
        }
        JsonData saveData=DataManager.Instance.ToJsonData();
        // Same flow as WriteIntoText_HP, for speedLevel and without a weapon bonus.
        double speed_current =float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["speedLevel"])) + save.cars[int.Parse(selectCar.name)].speedBase;
        double speed_max = save.cars[int.Parse(selectCar.name)].speed;
        if (speed_current<speed_max&& int.Parse(JsonMapper.ToJson(saveData["coin"]))>=100)
        {
            ReduceCoin(100);
            SeriData.keyValuePairs[selectCar.name].speedLevel = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["speedLevel"])) + addSpeed;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            JsonData exchange = DataManager.Instance.ToJsonData();
            levelSpeed_green.value = int.Parse(JsonMapper.ToJson(exchange["keyValuePairs"][selectCar.name]["speedLevel"]))+save.cars[int.Parse(selectCar.name)].speedBase;
            this.speed_current.text = levelSpeed_green.value.ToString();
            if ((speed_current + addSpeed) >= speed_max)
            {
                speed_button.SetActive(false);
            }
        }
        else
        {
            if(speed_current<speed_max)
            {
                ShowGetCoin();
            }
        }
    }
    /// <summary>
    /// 每次增加加速值，文本显示更新 每升级一次消耗100金币
    /// </summary>
    public void WriteIntoText_Aspeed(int addAspeed)
    {
        if (!GetSelectCarIsUse())
        {
            ShowLevelFull("该车还未解锁,无法升级");
            return;
        }
        JsonData saveData=DataManager.Instance.ToJsonData();
        double aSpeed_current =float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["aSpeedLevel"])) + save.cars[int.Parse(selectCar.name)].aSpeedBase;
        double aSpeed_max = save.cars[int.Parse(selectCar.name)].aSpeed;
        if (aSpeed_current<aSpeed_max&& int.Parse(JsonMapper.ToJson(saveData["coin"]))>=100)
        {
            ReduceCoin(100);
            SeriData.keyValuePairs[selectCar.name].aSpeedLevel = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["aSpeedLevel"])) + addAspeed;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            JsonData exchange = DataManager.Instance.ToJsonData();
            levelAspeed_green.value = int.Parse(JsonMapper.ToJson(exchange["keyValuePairs"][selectCar.name]["aSpeedLevel"]))+save.cars[int.Parse(selectCar.name)].aSpeedBase;
            // Shows 50 divided by the new slider value, matching MuchCarCurrentText.
            this.aSpeed_current.text = (50/levelAspeed_green.value).ToString();
            if ((aSpeed_current + addAspeed) >= aSpeed_max)
            {
                aSpeed_button.SetActive(false);
            }
        }
        else
        {
            if(aSpeed_current<aSpeed_max)
            {
                ShowGetCoin();
            }
        }
    }
    /// <summary>
    /// 每次增加重量值，文本显示更新 每升级一次消耗100金币
    /// </summary>
    public void WriteIntoText_Weight(int addWeight)
    {
        if (!GetSelectCarIsUse())
        {
            ShowLevelFull("该车还未解锁,无法升级");
            return;
        }
        JsonData saveData=DataManager.Instance.ToJsonData();
        // Every read and write of this stat uses the save key weihtLevel.
        double weight_current= float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["weihtLevel"])) + save.cars[int.Parse(selectCar.name)].weightBase;
        double weight_max = save.cars[int.Parse(selectCar.name)].weight;
        if (weight_current<weight_max&& int.Parse(JsonMapper.ToJson(saveData["coin"]))>=100)
        {
            ReduceCoin(100);
            SeriData.keyValuePairs[selectCar.name].weihtLevel = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["weihtLevel"])) + addWeight;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            JsonData exchange = DataManager.Instance.ToJsonData();
            levelWeight_green.value = int.Parse(JsonMapper.ToJson(exchange["keyValuePairs"][selectCar.name]["weihtLevel"]))+save.cars[int.Parse(selectCar.name)].weightBase;
            this.weight_current.text = levelWeight_green.value.ToString();
            if ((weight_current + addWeight) >= weight_max)
            {
                weight_button.SetActive(false);
            }
        }
        else
        {
            if(weight_current<weight_max)
            {
                ShowGetCoin();
            }
        }
    }
    /// <summary>
    /// 每次增加稳定数值，文本显示更新 每升级一次消耗100金币
    /// </summary>
    public void WriteIntoText_Contro(int addContro)
    {
        if (!GetSelectCarIsUse())
        {
            ShowLevelFull("该车还未解锁,无法升级");
            return;
        }
        JsonData saveData=DataManager.Instance.ToJsonData();
        // Same flow as the other upgrades, for controLevel.
        double contro_current = float.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["controLevel"])) + save.cars[int.Parse(selectCar.name)].controBase;
        double contro_max = save.cars[int.Parse(selectCar.name)].contro;
        if (contro_current<contro_max&& int.Parse(JsonMapper.ToJson(saveData["coin"]))>=100)
        {
            ReduceCoin(100);
            SeriData.keyValuePairs[selectCar.name].controLevel = int.Parse(JsonMapper.ToJson(saveData["keyValuePairs"][selectCar.name]["controLevel"])) + addContro;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            JsonData exchange = DataManager.Instance.ToJsonData();
            levelContro_green.value = int.Parse(JsonMapper.ToJson(exchange["keyValuePairs"][selectCar.name]["controLevel"]))+save.cars[int.Parse(selectCar.name)].controBase;
            this.contro_current.text = levelContro_green.value.ToString();
            if ((contro_current + addContro) >= contro_max)
            {
                contro_button.SetActive(false);
            }
        }
        else
        {
            if(contro_current<contro_max)
            {
                ShowGetCoin();
            }
        }
    }
    /// <summary>
    /// 传入减少钱的数额，文本更新显示
    /// </summary>
    /// <param name="count"></param>
    public void ReduceCoin(int count)
    {
        // Reads the saved coin, subtracts count, saves SeriData and shows the saved value.
        // Example: 250 coins and a count of 100 leave 150. A negative count adds coins, and there
        // is no floor here, so callers check the balance first.
        SeriData.coin =int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"])) - count;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        JsonData jsonData = DataManager.Instance.ToJsonData();
        coin.text = JsonMapper.ToJson(jsonData["coin"]);
    }
    /// <summary>
    /// 传入减少体力的数额，文本更新显示
    /// </summary>
    /// <param name="count"></param>
    public void ReducePhysicalPower(int count)
    { 
        // Same pattern for stamina; EnterGame only calls it with 1 after checking that stamina is
        // above 0.
        SeriData.physicalPower =int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"])) - count;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        JsonData jsonData = DataManager.Instance.ToJsonData();
        physicalPower.text = JsonMapper.ToJson(jsonData["physicalPower"]);
        
    }
    /// <summary>
    /// 显示看广告获取界面
    /// </summary>
    public void ShowGetCoin()
    {
        // Preloads the coin ad whether or not the popup can open, then opens the panel only when
        // none of the five overlays is showing.
        MonoSingleton<ADManager>.Instance.PreLoad(ADController.codeIdCoin);
        if (!getCoin.gameObject.activeSelf && !getPhysicalPower.gameObject.activeSelf && !getCoinSelf.gameObject.activeSelf && !levelFull.gameObject.activeSelf && !getWeapon.gameObject.activeSelf)
        {
            getCoin.gameObject.SetActive(true);
            // The popup fades in to dark grey at 0.95 alpha while rising 90 units. OnClickNo
            // restores alpha 0 and lowers it by the same 90.
            getCoin.GetComponent<Image>().DOColor(new Color(0.27f, 0.27f, 0.27f, 0.95f), 0.5f);//执行渐变
            getCoin.DOLocalMoveY(getCoin.localPosition.y + 90, 0.5f);
           
        }
    }
    public void ShowGetPhysicalPower()
    {
        // Same as ShowGetCoin, but preloads codeIdPp and opens the stamina panel.
        MonoSingleton<ADManager>.Instance.PreLoad(ADController.codeIdPp);
        if (!getPhysicalPower.gameObject.activeSelf && !getCoinSelf.gameObject.activeSelf && !getCoin.gameObject.activeSelf && !levelFull.gameObject.activeSelf && !getWeapon.gameObject.activeSelf)
        {
            getPhysicalPower.gameObject.SetActive(true);
            getPhysicalPower.GetComponent<Image>().DOColor(new Color(0.27f, 0.27f, 0.27f, 0.95f), 0.5f);//执行渐变
            getPhysicalPower.DOLocalMoveY(getPhysicalPower.localPosition.y + 90, 0.5f);
        }
    }
    public void ShowGetCoinSelf()
    {
        // Same as ShowGetCoin, opening getCoinSelf instead.
        MonoSingleton<ADManager>.Instance.PreLoad(ADController.codeIdCoin);
        if (!getCoinSelf.gameObject.activeSelf && !getCoin.gameObject.activeSelf && !getPhysicalPower.gameObject.activeSelf && !levelFull.gameObject.activeSelf && !getWeapon.gameObject.activeSelf)
        {
            getCoinSelf.gameObject.SetActive(true);
            getCoinSelf.GetComponent<Image>().DOColor(new Color(0.27f, 0.27f, 0.27f, 0.95f), 0.5f);//执行渐变
            getCoinSelf.DOLocalMoveY(getCoinSelf.localPosition.y + 90, 0.5f);
        }
    }

    public void ShowGetWeapon()
    {
        //如果当前车辆没有解锁则不能解锁武器
        if (!bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isUse"][carId.ToString()])))
        {
            ShowLevelFull("当前车辆还未解锁，无法解锁武器");
            return;
        }

        // Slot 4 can only be opened once slots 0 to 3 are unlocked for this car.
        if (!ImposeWeaponUnLock() && weaponIndex==4)
        {
            ShowLevelFull("需要前4个装备都解锁");
            return;
        }
        MonoSingleton<ADManager>.Instance.PreLoad(ADController.codeIdCoin);
        if (!getCoinSelf.gameObject.activeSelf && !getCoin.gameObject.activeSelf && !getPhysicalPower.gameObject.activeSelf && !levelFull.gameObject.activeSelf && !getWeapon.gameObject.activeSelf)
        {
            getWeapon.gameObject.SetActive(true);
            getWeapon.GetComponent<Image>().DOColor(new Color(0.27f, 0.27f, 0.27f, 0.95f), 0.5f);//执行渐变
            getWeapon.DOLocalMoveY(getWeapon.localPosition.y + 90, 0.5f);
        }
        
    }
    
    /// <summary>
    /// 展示文本提示
    /// </summary>
    public void ShowLevelFull(string text)
    {
        // Toast message, skipped entirely while any overlay, including an earlier toast, is
        // showing.
        if (!levelFull.gameObject.activeSelf && !getCoinSelf.gameObject.activeSelf && !getCoin.gameObject.activeSelf && !getPhysicalPower.gameObject.activeSelf && !getWeapon.gameObject.activeSelf)
        {
            float timeCount = 0;
            levelFull.gameObject.SetActive(true);
            levelFull.GetComponent<Text>().text = text;
            // Rises 100 units over 0.5 s, then waits for the timer tween below.
            levelFull.DOLocalMoveY(levelFull.localPosition.y + 100, 0.5f).OnComplete(() =>
            {
                // Tweening timeCount from 0 to 1 over 0.7 s serves only as a delay. Afterwards the
                // toast hides and moves back down 100 units, so the next toast starts at the same
                // spot.
                DOTween.To(() => timeCount, a => timeCount = a, 1f, 0.7f).OnComplete(() =>
                {
                    levelFull.gameObject.SetActive(false);
                    levelFull.DOLocalMoveY(levelFull.localPosition.y - 100, Time.deltaTime);
                });
            });
        }
    }

    /// <summary>
    /// 解锁汽车
    /// </summary>
    public void UnLockCar()
    {
        // A new car can be bought only when GetAllLevel reports nothing left to upgrade on the
        // last unlocked car.
        if (GetAllLevel()>0)
        {
            ShowLevelFull("上一辆车等级未满,无法解锁");
            return;
        }
        JsonData load = DataManager.Instance.ToJsonData();
        if (int.Parse(JsonMapper.ToJson(load["coin"]))>= save.cars[int.Parse(selectCar.name)].unlockPrice)
        {
            SeriData.coin = int.Parse(JsonMapper.ToJson((load["coin"]))) - save.cars[int.Parse(selectCar.name)].unlockPrice;
            // Marks the car usable and records it as maxLockNum, which GetAllLevel checks on the
            // next purchase.
            SeriData.isUse[selectCar.name] = true;
            SeriData.maxLockNum = int.Parse(selectCar.name);
            // ReduceCoin saves SeriData, which includes the flags set above, and refreshes the
            // coin text; ShowSureOrUnlock then swaps in the confirm button.
            ReduceCoin(save.cars[int.Parse(selectCar.name)].unlockPrice);
            ShowSureOrUnlock();
        }
        else
        {
            ShowGetCoin();
        }
    }
    
    /// <summary>
    /// 获取最后解锁车辆距满级剩余的等级数
    /// </summary>
    /// <returns></returns>          
    public int GetAllLevel()
    {
        // Uses the cars entry in the save JSON at maxLockNum, not save.cars.
        int id = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["maxLockNum"]));
        JsonData kVLevel = DataManager.Instance.ToJsonData()["cars"][id];
        JsonData kValue = DataManager.Instance.ToJsonData()["keyValuePairs"][id.ToString()];
        // For each stat, remaining = max - base - level, divided by a per-stat step: 1 for hp, 10
        // for speed, 5 for attack speed, 100 for weight and 5 for control.
        int onePro = int.Parse(JsonMapper.ToJson(kVLevel["hp"])) - int.Parse(JsonMapper.ToJson(kVLevel["hpBase"])) -
                     int.Parse(JsonMapper.ToJson(kValue["hpLevel"]));
        float twoPro = (float.Parse(JsonMapper.ToJson(kVLevel["speed"])) - float.Parse(JsonMapper.ToJson(kVLevel["speedBase"])) -
                        float.Parse(JsonMapper.ToJson(kValue["speedLevel"]))) / 10;
        float threePro = (float.Parse(JsonMapper.ToJson(kVLevel["aSpeed"])) -
         float.Parse(JsonMapper.ToJson(kVLevel["aSpeedBase"])) -
         float.Parse(JsonMapper.ToJson(kValue["aSpeedLevel"]))) / 5;
        float four = (float.Parse(JsonMapper.ToJson(kVLevel["weight"])) -
                       float.Parse(JsonMapper.ToJson(kVLevel["weightBase"])) -
                       float.Parse(JsonMapper.ToJson(kValue["weihtLevel"]))) / 100;
        float five = (float.Parse(JsonMapper.ToJson(kVLevel["contro"])) -
                       float.Parse(JsonMapper.ToJson(kVLevel["controBase"])) -
                       float.Parse(JsonMapper.ToJson(kValue["controLevel"]))) / 5;
        // The float sum is truncated toward zero. Example: 3 hp left plus 20 speed left gives 3 +
        // 2 = 5; a total of 0.6 gives 0.
        int result = (int)(onePro + twoPro + threePro + four + five);
        return result;
           
    }
    
    /// <summary>
    /// 点击确定小车
    /// </summary>
    public void SureCar()
    {
        JsonData saveData = DataManager.Instance.ToJsonData();
        // Stores the selected car's number as the confirmed car, which OnSureCar restores on the
        // next Start.
        SeriData.sureCar = int.Parse(selectCar.name);
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        int sureCar = SeriData.sureCar;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).Find("jt").gameObject.SetActive(false);
        }
        Transform jt = transform.GetChild(sureCar).Find("jt");
        jt.gameObject.SetActive(true);
        // The marker starts its endless yoyo bob only when none is running on it yet, so
        // confirming the same car again does not stack bobs.
        if (!DOTween.IsTweening(jt))
        {
            jt.DOMoveY(jt.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
    /// <summary>
    /// 显示确定按钮还是解锁按钮
    /// </summary>
    public void ShowSureOrUnlock()
    {
        JsonData saveData=DataManager.Instance.ToJsonData();
        bool isUse = bool.Parse(JsonMapper.ToJson(saveData["isUse"][selectCar.name]));
        // The price is parsed as a float and truncated to an int for the label.
        int unlockPrice =(int) float.Parse(JsonMapper.ToJson(saveData["cars"][carId]["unlockPrice"]));
        if (isUse)
        {
            sure.gameObject.SetActive(true);
            unlock.gameObject.SetActive(false);
        }
        else
        {
            sure.gameObject.SetActive(false);
            unlock.gameObject.SetActive(true);
            // The button label is the price followed by the unlock text.
            unlock.GetComponentInChildren<Text>().text = unlockPrice + "解锁";
        }
    }
    /// <summary>
    /// 判断选择小车是否可用
    /// </summary>
    /// <returns></returns>
    public bool GetSelectCarIsUse()
    {
        // Unlock flag of the selected car; all five stat upgrades require it to be true.
        return bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isUse"][selectCar.name]));
    }
    /// <summary>
    /// 进入关卡
    /// </summary>
    public void EnterGame()
    {
        // Entering a level costs 1 stamina; with 0 or less, the stamina ad popup opens instead.
        if (int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"]))>0)
        {
            ReducePhysicalPower(1);
            // Loads the scene at build index 3; ReturnHall loads build index 1.
            SceneManager.LoadScene(3);
        }
        else
        {
            ShowGetPhysicalPower();
        }
        
    }
    /// <summary>
    /// 返回大厅
    /// </summary>
    public void ReturnHall()
    {
        SceneManager.LoadScene(1);
    }
    #region 获取奖励/暂定不弹出插屏广告
    private void GetCoinSuccess()
    {
        // The ad counter is decremented and saved, then 1000 coins are added and saved again.
        SeriData.adCount = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]))-1;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        SeriData.coin = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"])) + 1000;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        coin.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"]);
        todayGetCoinCount[0].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
        todayGetCoinCount[1].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
        // OnClickNo closes only the first active panel in its order, which here is the coin popup.
        OnClickNo();
        ShowLevelFull("金币+" + 1000);
        gantan_ad.gameObject.SetActive(true);
        if (SeriData.adCount<=0)
        {
            gantan_ad.gameObject.SetActive(false);
        }
    }
    private void GetPhysicalSuccess()
    {
        SeriData.physicalPower =int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"])) + 10;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        physicalPower.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"]);
        OnClickNo();
        ShowLevelFull("体力+" + 10);

    }
    public void OnClickYesGetCoin()
    {
        
        // With no ads left, the tap does nothing.
        if (int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"])) <= 0)
        {
            return;
        }
        // With no RewardAd present, the mask is shown before the ad request.
        if (MonoSingleton<RewardAD>.Instance.RewardAd==null)
        {
            aD_mask.gameObject.SetActive(true);
        }
        MonoSingleton<ADManager>.Instance.ShowRewardAD(GetCoinSuccess);
        
    }
    public void OnClickYesGetPp()
    {
        // Unlike the coin ad, this one has no daily counter check.
        if (MonoSingleton<RewardAD>.Instance.RewardAd==null)
        {
            aD_mask.gameObject.SetActive(true);
        }
        MonoSingleton<ADManager>.Instance.ShowRewardAD(GetPhysicalSuccess);
     }
    public void OnClickYesGetWeapon()
    {
        if (MonoSingleton<RewardAD>.Instance.RewardAd==null)
        {
            aD_mask.gameObject.SetActive(true);
        }
        MonoSingleton<ADManager>.Instance.ShowRewardAD(GetWeaponSuccess);
    }
    #endregion
    /// <summary>
    /// 解锁武器
    /// </summary>
    public void GetWeaponSuccess()
    {
        
        // The first weapon ever unlocked sets isFirstWeapon, saves it, and broadcasts the task
        // events once.
        if (!SeriData.isFirstWeapon)
        {
            SeriData.isFirstWeapon = true;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            EventCenter.Broadcast(EType.OpenTaskPanle);
            EventCenter.Broadcast(EType.MeetTask);
        }
        // The flag is set on the car at carId, for the slot being viewed.
        switch (weaponIndex)
        {
            case 0:
                SeriData.isWeapon[carId.ToString()].weapon0 = true;
                break;
            case 1:
                SeriData.isWeapon[carId.ToString()].weapon1 = true;
                
                break;
            case 2:
                SeriData.isWeapon[carId.ToString()].weapon2 = true;
                break;
            case 3:
                SeriData.isWeapon[carId.ToString()].weapon3 = true;
                break;
            case 4:
                SeriData.isWeapon[carId.ToString()].weapon4 = true;
                // isCarAllWeapon is set, and its task events fire, only on the first slot 4 unlock
                // across all cars.
                if (!SeriData.isCarAllWeapon)
                {
                    SeriData.isCarAllWeapon = true;
                    DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
                    EventCenter.Broadcast(EType.OpenTaskPanle);
                    EventCenter.Broadcast(EType.MeetTask);
                }
                break;
        }
        
        // After saving, UpdataShow makes IsUnLocked see the slot as unlocked, so it hides the
        // unlock button and records the slot as this car's weapon.
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        UpdataShow();
        OnClickNo();
        ShowLevelFull("解锁成功");

    }
    
    /// <summary>
    /// 点击关闭1
    /// </summary>
    public void OnClickNo()
    {
        // Closes only the first active panel in the order weapon, coinSelf, coin, stamina, and
        // returns after it.
        if (getWeapon.gameObject.activeSelf)
        {
            getWeapon.gameObject.SetActive(false);
            // The show tweens are finished first, so lowering by 90 undoes the whole rise.
            getWeapon.DOKill(true);
            getWeapon.GetComponent<Image>().DOKill(true);
            // Alpha 0 so the next Show fade starts from transparent.
            getWeapon.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 0);
            getWeapon.localPosition = new Vector3(getWeapon.localPosition.x,getWeapon.localPosition.y - 90,getWeapon.localPosition.z);
            return;
        }
        if (getCoinSelf.gameObject.activeSelf)
        {
            getCoinSelf.gameObject.SetActive(false);
            getCoinSelf.DOKill(true);
            getCoinSelf.GetComponent<Image>().DOKill(true);
            getCoinSelf.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 0);
            getCoinSelf.localPosition = new Vector3(getCoinSelf.localPosition.x,getCoinSelf.localPosition.y - 90,getCoinSelf.localPosition.z);
            return;
        }
        if (getCoin.gameObject.activeSelf)
        {
            getCoin.gameObject.SetActive(false);
            getCoin.DOKill(true);
            getCoin.GetComponent<Image>().DOKill(true);
            getCoin.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 0);
            getCoin.localPosition = new Vector3(getCoin.localPosition.x,getCoin.localPosition.y - 90,getCoin.localPosition.z);
            return;
        }
        if (getPhysicalPower.gameObject.activeSelf)
        {
            getPhysicalPower.gameObject.SetActive(false);
            getPhysicalPower.DOKill(true);
            getPhysicalPower.GetComponent<Image>().DOKill(true);
            getPhysicalPower.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f, 0);
            getPhysicalPower.localPosition = new Vector3(getPhysicalPower.localPosition.x,getPhysicalPower.localPosition.y - 90,getPhysicalPower.localPosition.z);
        }
    }

    public void SelectWeapon(int destination)
    {
        // destination 0 steps to a lower slot and 1 to a higher one, staying within 0 to 4.
        if (destination==0&&weaponIndex>0)
        {
            weaponIndex--;
            // Stats are refreshed after the index changes because the hp, defense and atk bonuses
            // come from weaponPro at weaponIndex.
            MuchCarProperty();//切换时更新滑动条的值
            MuchCarCurrentText();//切换时更新文本的值
            UpdataShow();   
        }
        if (destination==1&&weaponIndex<4)
        {
            weaponIndex++;
            MuchCarProperty();//切换时更新滑动条的值
            MuchCarCurrentText();//切换时更新文本的值
            UpdataShow();   
        }
    }
    public void UpdataShow()
    {
        // IsUnLocked reads weaponIndex, and ShowWeapon toggles this car's weapon models.
        ShowInfo(weaponIndex);
        IsUnLocked(weaponIndex);
        ShowWeapon(weaponIndex);
    }

    public void InitWeapon()
    {
        // A stored -1 means no weapon has been recorded for this car, so slot 0 is shown.
        int index =int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureWeaponId"][selectCar.name]));//当前值
        if (index==-1)//如果初始化为-1
        {
            index = 0;
        }
        weaponIndex = index;//传入当前的索引
        ShowInfo(index);
        IsUnLocked(index);
        ShowWeapon(index);
    }
    //切换车辆显示
    public void ChangeCarWeaponInit()
    {
        // Same as InitWeapon but keyed by carId, which already holds the new car when SelectCar
        // calls it.
        int index =int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["sureWeaponId"][carId.ToString()]));//当前值
        if (index==-1)//如果初始化为-1
        {
            index = 0;
        }
        weaponIndex = index;//传入当前的索引
        ShowInfo(index);
        IsUnLocked(index);
        ShowWeapon(index);
    }
    
    public void ShowInfo(int index)
    {
        // Each slot shows a fixed bonus text and its price from isWeapon; an index outside 0 to 4
        // leaves both texts unchanged.
        switch (index)
        {
            case 0:
                shuXin.text = "生命值+10";  
                // The price key is "price" plus the slot, for example price2 for slot 2.
                price.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+index]) + "金币";
                break;
            case 1:
                shuXin.text = "攻击力+1";  
                price.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+index]) + "金币";
                break;
            case 2:
                shuXin.text = "生命值+5 稳定性+10";  
                price.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+index]) + "金币";
                break;
            case 3:
                shuXin.text = "稳定性+20";  
                price.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+index]) + "金币";
                break;
            case 4:
                shuXin.text = "攻击力+2 稳定性+20 生命值-5";  
                price.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+index]) + "金币";
                break;
        }
    }
    
    public void IsUnLocked(int index)
    {
        // A locked slot shows the unlock button. An unlocked slot is equipped at once: weaponIndex
        // is saved as the car's sureWeaponId, so browsing onto an unlocked weapon selects it.
        if (!bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["weapon" + index])))
        {
            jieSuo_button.gameObject.SetActive(true);
        }
        else
        {
            SeriData.sureWeaponId[carId.ToString()] = weaponIndex;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            jieSuo_button.gameObject.SetActive(false);
        }  
    }
    
    public void ShowWeapon(int index)
    {
        // Expects at least five children under this car's "weapons" node, and shows only the one
        // at index.
        for (int i = 0; i < 5; i++)
        {
            //根据当前选择的车辆，获取该车辆下的武器总节点
            transform.GetChild(carId).Find("weapons").GetChild(i).gameObject.SetActive(false);
        }
        //根据当前选择的车辆，获取该车辆下的武器总节点
        transform.GetChild(carId).Find("weapons").GetChild(index).gameObject.SetActive(true);
    }
    /// <summary>
    /// 金币解锁武器
    /// </summary>
    public void CoinUnLockWeapon()
    {
        //如果当前车辆没有解锁则不能解锁武器
        if (!bool.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isUse"][carId.ToString()])))
        {
            // Blocks weapon purchases on a car that is still locked.
            ShowLevelFull("当前车辆还未解锁，无法解锁武器");
            return;
        }
        //如果金币不足则提示
        int price = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()]["price"+weaponIndex]));
        // Short of the price, the coin ad popup opens and nothing is bought.
        if (int.Parse( JsonMapper.ToJson(DataManager.Instance.ToJsonData()["coin"]))<price)
        {
            ShowGetCoin();
            return;
        }
        // Each case sets the slot flag and then ReduceCoin, whose save also stores that flag.
        switch (weaponIndex)
        {
            case 0:
                SeriData.isWeapon[carId.ToString()].weapon0 = true;
                ReduceCoin(price);
                break;
            case 1:
                SeriData.isWeapon[carId.ToString()].weapon1 = true;
                ReduceCoin(price);
                break;
            case 2:
                SeriData.isWeapon[carId.ToString()].weapon2 = true;
                ReduceCoin(price);
                break;
            case 3:
                SeriData.isWeapon[carId.ToString()].weapon3 = true;
                ReduceCoin(price);
                break;
            case 4:
                // Slot 4 is refused before any coins are taken unless slots 0 to 3 are unlocked.
                if (!ImposeWeaponUnLock())
                {
                    ShowLevelFull("需要前4个装备都解锁");
                    return;
                }
                SeriData.isWeapon[carId.ToString()].weapon4 = true;
                ReduceCoin(price);
                if (!SeriData.isCarAllWeapon)
                {
                    SeriData.isCarAllWeapon = true;
                    DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
                    EventCenter.Broadcast(EType.OpenTaskPanle);
                    EventCenter.Broadcast(EType.MeetTask);
                }
                break;
        }
        //任务完成弹板（武器已买下，4号位被拒时上面已返回）
        if (!SeriData.isFirstWeapon)
        {
            SeriData.isFirstWeapon = true;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
            EventCenter.Broadcast(EType.OpenTaskPanle);
            EventCenter.Broadcast(EType.MeetTask);
            
        }
        // Saves again, then refreshes the slot view, which equips the new weapon through
        // IsUnLocked.
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        UpdataShow();
        ShowLevelFull("解锁成功");
        }
    //判断前四个武器是否解锁
    public bool ImposeWeaponUnLock()
    {
       // Reads this car's isWeapon entry; true only when slots 0 to 3 are all unlocked, and slot 4
       // is not checked.
       JsonData js= DataManager.Instance.ToJsonData()["isWeapon"][carId.ToString()];
       bool weapon0= bool.Parse(JsonMapper.ToJson(js["weapon0"]));
       bool weapon1= bool.Parse(JsonMapper.ToJson(js["weapon1"]));
       bool weapon2= bool.Parse(JsonMapper.ToJson(js["weapon2"]));
       bool weapon3= bool.Parse(JsonMapper.ToJson(js["weapon3"]));
       if (weapon0&&weapon1&&weapon2&&weapon3)
       {
           return true;
       }
       return false;
    }
    /// <summary>
    /// 任务感叹号提示
    /// </summary>
    public void GanTanController()
    {
        
        // The task badge shows when any task child has its mask hidden and its Button shown;
        // otherwise it is hidden.
        int count = tsak.childCount;
        for (int i = 0; i < count; i++)
        {
            if (!tsak.GetChild(i).Find("mask").gameObject.activeSelf && tsak.GetChild(i).Find("Button").gameObject.activeSelf)
            {
                gantan_task.gameObject.SetActive(true);
                return;
            }
        }
        gantan_task.gameObject.SetActive(false);
    }
}
