// Scene 2, the garage: the car row with CarData, its UI, the task list, GetDateTime and AudioManager.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>Coin rewards of the 14 tasks, in task order.</summary>
    static readonly int[] TaskAwards = { 200, 500, 300, 500, 1000, 300, 500, 200, 300, 400, 500, 800, 1000, 1000 };

    /// <summary>Nothing answers here, so the garage falls back to the device clock.</summary>
    public static string TimeServer = "http://127.0.0.1:9/cgi-bin/gts/time5a.pr?a=1";

    static void BuildGarage()
    {
        GameObject music = Obj("AudioManager");
        music.AddComponent<AudioManager>().music = music.AddComponent<AudioSource>();

        Transform canvas = UI("Canvas", null, Screen.width, Screen.height).transform;
        Text coin = Label("coin", canvas), power = Label("physicalPower", canvas);
        Text[] adCounts = { Label("adCount0", canvas), Label("adCount1", canvas) };

        // The task items come before CarData, so their Start runs first.
        Transform achievement = UI("achievement", canvas, 800, 600).transform;
        Transform tsak = UI("tsak", achievement, 800, 600).transform;
        for (int i = 0; i < 14; i++)
        {
            GameObject item = UI(i.ToString(), tsak, 800, 80);
            Label("award_text", item.transform, TaskAwards[i].ToString());
            UI("Button", item.transform, 100, 40).AddComponent<Button>();
            Image("mask", item.transform, width: 800, height: 80);
            Label("target_text", item.transform);
            item.AddComponent<Achievement>().coin = coin;
        }

        Transform property = UI("property", canvas, 600, 400).transform;
        Transform popups = UI("popups", canvas, Screen.width, Screen.height).transform;
        Transform setting = UI("setting", canvas, 600, 400, active: false).transform;

        GameObject time = Obj("GetDateTime");
        GetDateTime clock = time.AddComponent<GetDateTime>();
        clock.todayGetCoinCount = adCounts;
        clock.physicalPower = power;
        clock.url = TimeServer;

        GameObject row = Obj("Cars");
        for (int i = 0; i < 6; i++)
        {
            GameObject car = Obj(i.ToString(), row.transform);
            car.transform.localPosition = new Vector3(-20 * i, 0, 0);
            Obj("jt", car.transform).transform.localPosition = new Vector3(0, 2, 0);
            Weapons(car.transform);
        }
        CarData data = row.AddComponent<CarData>();
        data.baseHp_red = Slider("baseHp_red", property, 0, 60);
        data.levelHp_green = Slider("levelHp_green", property, 0, 60);
        data.baseSpeed_red = Slider("baseSpeed_red", property, 0, 300);
        data.levelSpeed_green = Slider("levelSpeed_green", property, 0, 300);
        data.baseAspeed_red = Slider("baseAspeed_red", property, 0, 130);
        data.levelAspeed_green = Slider("levelAspeed_green", property, 0, 130);
        data.baseWeight_red = Slider("baseWeight_red", property, 0, 5000);
        data.levelWeight_green = Slider("levelWeight_green", property, 0, 5000);
        data.baseContro_red = Slider("baseContro_red", property, 0, 50);
        data.levelContro_green = Slider("levelContro_green", property, 0, 50);
        data.baseDefense = Slider("baseDefense", property, 0, 30);
        data.weaponDefense = Slider("weaponDefense", property, 0, 30);
        data.baseAtk = Slider("baseAtk", property, 0, 5);
        data.weaponAtk = Slider("weaponAtk", property, 0, 5);
        // The stat texts and upgrade buttons are named as CarData's fields.
        foreach (string text in new[] { "hp_current", "speed_current", "aSpeed_current", "weight_current", "contro_current", "defense", "atk" })
            data.Set(text, Label(text, property));
        foreach (string button in new[] { "hp_button", "speed_button", "aSpeed_button", "weight_button", "contro_button" })
            data.Set(button, UI(button, property));
        data.coin = coin;
        data.physicalPower = power;
        data.todayGetCoinCount = adCounts;
        data.aD_mask = UI("aD_mask", canvas, active: false).transform;
        data.getCoin = Image("getCoin", popups, false).transform;
        data.getPhysicalPower = Image("getPhysicalPower", popups, false).transform;
        data.getCoinSelf = Image("getCoinSelf", popups, false).transform;
        data.getWeapon = Image("getWeapon", popups, false).transform;
        data.levelFull = Label("levelFull", popups, active: false).transform;
        data.gantan_ad = UI("gantan_ad", canvas).transform;
        data.gantan_task = UI("gantan_task", canvas).transform;
        data.tsak = tsak;
        data.achievement = achievement;
        data.sure = UI("sure", canvas).transform;
        data.unlock = UI("unlock", canvas).transform;
        Label("Text", data.unlock);
        data.setting = setting;
        data.yy_slider = Slider("yy_slider", setting, 0, 1);
        data.yx_slider = Slider("yx_slider", setting, 0, 1);
        data.shuXin = Label("shuXin", canvas);
        data.jieSuo_button = UI("jieSuo_button", canvas).transform;
        data.price = Label("price", canvas);
    }
}
