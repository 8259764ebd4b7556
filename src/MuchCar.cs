/*
 * Picks which child of the tagged PlayerController the player drives and writes that car's stats
 * from DataManager's saved JSON into its components. Start reads the saved "sureCar" index, then
 * either activates that car with its upgrades or, as a random bonus, a later car with raw stats.
 * It also sets the refill rate of the shared YouMen gauge through its static instance. Each branch
 * hides every car first and then applies the chosen weapon's bonuses, so only one car is live at a
 * time.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class MuchCar : MonoBehaviour
{
    private Transform playerController;
    public Transform playedCar;
    public int index ;

    private JsonData jsonData;
    private Save save;

    bool isLoadFinish;

    private int fallLevelRandom;

    public Transform getCarUI;



    private void Start()
    {
        playerController = GameObject.FindGameObjectWithTag("PlayerController").transform;


     
        jsonData = DataManager.Instance.ToJsonData();
        save = new Save();


        // Serialising the JsonData node back to text and parsing it turns a numeric node into an
        // int; this pattern is used for every stat read below.
        index = int.Parse(JsonMapper.ToJson(jsonData["sureCar"]));

        // The int overload of Random.Range excludes 10, giving 0..9, so a roll of 0 is one chance
        // in ten.
        fallLevelRandom = Random.Range(0, 10);


        //单机概率获得随机车  或者 必定获得车但是还没买的车
        if (fallLevelRandom != 0|| index ==5)
        {
            SureCar();
        }
        else if(fallLevelRandom == 0 && index <5)
        {
            PlayerInfoUI.isGetCar = true;
            GetFallCar();
        }


      

    }

    /// <summary>
    ///  确定车
    /// </summary>
    public void SureCar()
    {
        for (int i = 0; i < playerController.childCount; i++)
        {
            playerController.GetChild(i).gameObject.SetActive(false);
        }

        // The child order under playerController must match the order of the "cars" array, since
        // the same index selects both.
        playerController.GetChild(index).gameObject.SetActive(true);
        playedCar = playerController.GetChild(index);

        MuchCarProperty();

    }

    /// <summary>
    /// 确定车的属性
    /// </summary>
    public void MuchCarProperty()
    {

        CarController car = playedCar.GetComponent<CarController>();
        CarUseControl carUseControl = playedCar.GetComponent<CarUseControl>();


        // Each stat is the upgrade level plus the car's base, for example hpLevel 3 plus hpBase
        // 100 gives HP 103; level entries are keyed by the index as a string.
        carUseControl.HP = int.Parse(JsonMapper.ToJson(jsonData["keyValuePairs"][index.ToString()]["hpLevel"])) + int.Parse(JsonMapper.ToJson(jsonData["cars"][index]["hpBase"]));
        car.m_Topspeed = int.Parse(JsonMapper.ToJson(jsonData["keyValuePairs"][index.ToString()]["speedLevel"])) + float.Parse(JsonMapper.ToJson(jsonData["cars"][index]["speedBase"]));
        car.aSpeedPerSconde = int.Parse(JsonMapper.ToJson(jsonData["keyValuePairs"][index.ToString()]["aSpeedLevel"])) + float.Parse(JsonMapper.ToJson(jsonData["cars"][index]["aSpeedBase"]));

        playedCar.GetComponent<Rigidbody>().mass = int.Parse(JsonMapper.ToJson(jsonData["keyValuePairs"][index.ToString()]["weihtLevel"])) + float.Parse(JsonMapper.ToJson(jsonData["cars"][index]["weightBase"]));
        YouMen.instance.replyOil = int.Parse(JsonMapper.ToJson(jsonData["keyValuePairs"][index.ToString()]["controLevel"])) + float.Parse(JsonMapper.ToJson(jsonData["cars"][index]["controBase"]));

        // Downforce follows weight, so a mass of 1500 gives 150.
        car.m_Downforce = playedCar.GetComponent<Rigidbody>().mass / 10;

        // Unlike the other stats, attack uses only the base value, with no level added.
        car.atk = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["cars"][index]["atk"]));



        //更改车武器
        int weaponId = int.Parse(JsonMapper.ToJson(jsonData["sureWeaponId"][index.ToString()]));

        // A weapon id of -1 hides the first five weapon models and returns before any weapon
        // bonus, so defense keeps its prior value.
        if (weaponId == -1)
        {
            Transform g = playedCar.Find("weapons");
            for (int i = 0; i < 5; i++)
            {
                g.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }
        // Defense is replaced while atk and HP are added on top of the values set above.
        car.defense = int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["defense"]));
        car.atk += int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["atk"]));
        carUseControl.HP += int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["hp"]));


    }

    /// <summary>
    ///  获取随机车
    /// </summary>
    public void GetFallCar()
    {

        //1.隐藏所有车
        for (int i = 0; i < playerController.childCount; i++)
        {
            playerController.GetChild(i).gameObject.SetActive(false);
        }
        //2.随机选车
        int randomCar = Random.Range(index + 1, playerController.childCount);

        playerController.GetChild(randomCar).gameObject.SetActive(true);
        playedCar = playerController.GetChild(randomCar);
        CarController car = playedCar.GetComponent<CarController>();
        CarUseControl carUseControl = playedCar.GetComponent<CarUseControl>();

        //设置车的属性
        carUseControl.HP = int.Parse(JsonMapper.ToJson(jsonData["cars"][randomCar]["hp"]));
        car.m_Topspeed = float.Parse(JsonMapper.ToJson(jsonData["cars"][randomCar]["speed"]));
        car.aSpeedPerSconde = float.Parse(JsonMapper.ToJson(jsonData["cars"][randomCar]["aSpeed"]));

        playedCar.GetComponent<Rigidbody>().mass = float.Parse(JsonMapper.ToJson(jsonData["cars"][randomCar]["weight"]));
        YouMen.instance.replyOil = float.Parse(JsonMapper.ToJson(jsonData["cars"][randomCar]["contro"]));

        car.m_Downforce = playedCar.GetComponent<Rigidbody>().mass / 10;

        car.atk = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["cars"][randomCar]["atk"]));



        //3.UI提示
        getCarUI.DOLocalMoveX(Screen.width+getCarUI.GetComponent<RectTransform>().sizeDelta.x, 10).SetEase(Ease.Linear);


        //更改车武器
        int weaponId = int.Parse(JsonMapper.ToJson(jsonData["sureWeaponId"][index.ToString()]));
        if (weaponId == -1)
        {
            Transform g = playedCar.Find("weapons");
            for (int i = 0; i < 5; i++)
            {
                g.GetChild(i).gameObject.SetActive(false);
            }
            return;
        }
        car.defense = int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["defense"]));
        car.atk += int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["atk"]));
        carUseControl.HP += int.Parse(JsonMapper.ToJson(jsonData["weaponPro"][weaponId.ToString()]["hp"]));

    }

}
