/*
 * Holds the whole saved game in static fields, so every script reads and writes one shared copy,
 * and DataManager serializes it through a throwaway instance. The field values here are new-game
 * defaults. Other scripts read the file through DataManager, so a change here shows up there only
 * after the next save. Car, CarLevel, Weapon and WeaponProperty are the per-car and per-slot
 * entries of its tables, keyed by car id or slot index as strings.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
//总的数据保存类
public class SeriData
{

    //金币
    public static int coin =0;

    //体力
    public static int physicalPower = 10;

    //汽车车辆信息
    public static List<Car> cars = new List<Car>();
    //一辆汽车有各自的等级菜单
    public static Dictionary<string, CarLevel> keyValuePairs = new Dictionary<string, CarLevel>();
    //玩家使用顺序
    public static Dictionary<string, bool> isUse = new Dictionary<string, bool>();
    //武器信息，每辆车都有武器列表
    public static Dictionary<string, Weapon> isWeapon = new Dictionary<string, Weapon>();
    //确定使用的武器
    public static Dictionary<string, int> sureWeaponId = new Dictionary<string, int>();

    //解锁出来的最后一辆汽车
    public static int maxLockNum = 0;

    //音乐大小
    public static double yyAudio = 0.5;

    //音效大小
    public static double yxAudio = 0.5;

    //是否第一次登录游戏
    public static bool isFirst = false;

    //选中的摄像机视角
    public static int cameraMode = 0;

    //选中的汽车
    public static int sureCar;
    //武器属性
    public static Dictionary<string, WeaponProperty> weaponPro = new Dictionary<string, WeaponProperty>();

    //任务
    public static bool[] isTask = new bool[14];

    //记录当天 周登陆天数保存
    public static int preDay = 28;
    //记录月
    public static int preMonth = 11;
    //记录年
    public static int preYear = 2019;
    //记录日期时间
    public static int year;
    public static int month;
    public static int day;
    public static int hour;

    //观看广告数量 最大3
    public static int adCount;

    //结算界面的时候获得的金币
    public static int getCoin;
    /// <summary>
    /// Stamina gained at settlement; the stamina ad reward sets it to 10, and it sits alongside
    /// getCoin.
    /// </summary>
    public static int getPp;

    //已经登录的天数
    public static int hasContinueDays;

    //是否已经次日了 true第二天 false第一天
    public static bool nextDayOn;

    //是否达到了连续登陆七天
    public static bool continueSevenDay;


    //任务------3、总计击杀五十敌人
    public static int totalKill;
    //任务——4、单次游戏击杀12人
    public static int maxKill;
    //任务——5、第一次获得武器
    public static bool isFirstWeapon;
    //任务——6、获得一辆车的全部武器
    public static bool isCarAllWeapon;
    //任务——8、击败boss  
    public static bool isKillBoss;
}
//一辆车的数据
public class Car
{
    //汽车id
    public int id;
    //汽车耐久
    public int hp;
    //速度
    public double speed;
    //加速度
    public double aSpeed;
    //重量
    public double weight;
    //操作性
    public double contro;
    //汽车耐久
    public int hpBase;
    //速度
    public double speedBase;
    //加速度
    public double aSpeedBase;
    //重量
    public double weightBase;
    //操作性
    public double controBase;
    //攻击力
    public int atk;
    //解锁价格
    public int unlockPrice;
}
//一辆车的各个属性等级储存记录
public class CarLevel
{
    //汽车耐久
    public int hpLevel;
    //速度
    public int speedLevel;
    //加速度
    public int aSpeedLevel;
    //重量
    public int weihtLevel;
    //操作性
    public int controLevel;
}
//武器
public class Weapon
{
    /// <summary>
    /// Unlock prices for the five weapon slots, 300 each for slots 0 to 3 and 600 for slot 4. As
    /// instance defaults, they are copied into every car's Weapon record.
    /// </summary>
    public int price0 = 300;
    public int price1 = 300;
    public int price2 = 300;
    public int price3 = 300;
    public int price4 = 600;
    /// <summary>
    /// Ownership flags for the same five slots; the equipped slot is kept separately in
    /// SeriData.sureWeaponId.
    /// </summary>
    public bool weapon0 ;
    public bool weapon1 ;
    public bool weapon2 ;
    public bool weapon3 ;
    public bool weapon4 ;

}

//武器属性
public class WeaponProperty
{
    /// <summary>
    /// Bonuses a weapon slot adds; values can be negative, as slot 4's hp is.
    /// </summary>
    public int atk;
    public int hp;
    public int defense;
}
