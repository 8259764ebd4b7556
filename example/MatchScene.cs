// Scene 3, the match: the arena, the player's six cars, the camera, the touch controls, the HUD
// with its settlement panels, the spawner with its prefabs, the walls and the boss.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void BuildMatch()
    {
        Obj("PoolNote", tag: "PoolNote");
        GameObject ground = Obj("Ground", tag: "Ground", layer: Ground);
        ground.transform.position = new Vector3(0, -0.5f, 0);
        Box(ground, new Vector3(1000, 1, 1000));

        Transform walls = Obj("Walls").transform;
        Vector3[] wallAt = { new Vector3(0, 5, 490), new Vector3(0, 5, -490), new Vector3(490, 5, 0), new Vector3(-490, 5, 0) };
        for (int i = 0; i < 4; i++)
        {
            GameObject wall = Obj("Wall" + i, walls, "Wall", Wall);
            wall.transform.position = wallAt[i];
            Box(wall, i < 2 ? new Vector3(1000, 10, 2) : new Vector3(2, 10, 1000));
            wall.AddComponent<CrossWallDestory>();
        }

        // MuchCar sets the car's stats before the car's own Start reads them, and before the HUD and
        // the spawner look for the active car.
        MuchCar much = Obj("MuchCar").AddComponent<MuchCar>();

        GameObject players = Obj("PlayerController", tag: "PlayerController");
        players.transform.position = new Vector3(0, 0.5f, 0);
        for (int i = 0; i < 6; i++) PlayerCar("car" + i, players.transform);

        GameObject cam = Obj("Main Camera", tag: "MainCamera");
        cam.transform.position = new Vector3(0, 5, -10);
        cam.transform.eulerAngles = new Vector3(15, 0, 0);
        cam.AddComponent<Camera>().fieldOfView = 50;
        cam.AddComponent<RadiaLblur>().shader = Shader.Find("Hidden/RadialBlur");

        Transform canvas = UI("Canvas", null, Screen.width, Screen.height).transform;
        GameObject handle = UI("HandleController", canvas, 600, 600);
        GameObject bg = UI("bg", handle.transform, 200, 200, active: false);
        UI("handle", bg.transform, 60, 60);
        handle.AddComponent<HandleController>();
        GameObject other = UI("HandleTest", canvas, 300, 300);
        other.transform.position = new Vector3(1600, 300, 0);
        UI("handle", UI("bg", other.transform, 200, 200).transform, 60, 60);
        other.AddComponent<HandleTest>();
        GameObject youMen = Image("YouMen", canvas).gameObject;
        Image("energy", youMen.transform);
        youMen.AddComponent<YouMen>();
        Image("ShaChe", canvas).gameObject.AddComponent<ShaChe>();
        much.getCarUI = UI("GetCar", canvas, 400, 100).transform;
        much.getCarUI.localPosition = new Vector3(-Screen.width / 2 - 200, 300, 0);

        GameObject hud = UI("PlayerInfoUI", canvas, Screen.width, Screen.height);
        Label("Text", UI("killNumberNumbe", hud.transform).transform, "0");
        Transform cameraNote = UI("cameraNote", hud.transform).transform;
        for (int i = 0; i < 3; i++) UI("mode" + i, cameraNote, active: false);
        Transform settlement = UI("settlement", hud.transform, active: false).transform;
        Transform jieSuan = UI("jieSuan", settlement).transform;
        PlayerInfoUI info = hud.AddComponent<PlayerInfoUI>();
        info.hpSlider = Slider("hpSlider", hud.transform, 0, 1);
        info.speed_slider = Slider("speedSlider", hud.transform, 0, 450).transform;
        info.settlement = settlement;
        info.jieSuan = jieSuan;
        info.js_killCount = Label("js_killCount", jieSuan);
        info.js_getCoin = Label("js_getCoin", jieSuan);
        info.doubleCoin = UI("doubleCoin", settlement, active: false).transform;
        info.tlbz = UI("tlbz", settlement, active: false).transform;
        info.ad_mask = UI("ad_mask", settlement, active: false).transform;
        info.showKillPos = UI("showKillPos", hud.transform).transform;
        info.cameraNote = cameraNote;
        GameObject killBoss = UI("KillBoss", canvas, 400, 100);
        killBoss.transform.localPosition = new Vector3(-Screen.width / 2 - 200, 200, 0);
        Text fps = Label("FPS", canvas);
        fps.gameObject.AddComponent<ShowFPS>().fps = fps;

        Transform barrierNote = Obj("BarrierNote").transform, enemyNote = Obj("EnemyNote").transform, buildingsNote = Obj("BuildingsNote").transform;
        CreateBarrier spawner = Obj("CreateBarrier").AddComponent<CreateBarrier>();
        spawner.barriers = new[] { Prefab("barrier0", new Vector3(3, 2, 3), "Barrier", Barrier), Prefab("barrier1", new Vector3(2, 2, 6), "Barrier", Barrier) };
        spawner.enemys = new[] { EnemyCar("enemy0", 3), EnemyCar("enemy1", 5) };
        spawner.buildingsSide = new[] { Prefab("buildingSide0", new Vector3(40, 20, 10), "Wall", Building), Prefab("buildingSide1", new Vector3(30, 15, 10), "Wall", Building) };
        spawner.buildingsInside = new[] { Prefab("buildingInside0", new Vector3(20, 20, 20), "Barrier", Building) };
        spawner.barrierNote = barrierNote;
        spawner.EnemyNote = enemyNote;
        spawner.buildingsNote = buildingsNote;
        spawner.layerMask = (1 << Barrier) | (1 << Building) | (1 << Enemy) | (1 << Wall);
        spawner.enemyCount = 10;

        Boss(new Vector3(0, 0.5f, 200));

        GameObject crate = Obj("Crate");
        crate.transform.position = new Vector3(20, 0.5f, 20);
        crate.AddComponent<Rigidbody>().mass = 50;
        Box(crate, Vector3.one);
        crate.AddComponent<RigVelocityTest>();
    }

    static GameObject Prefab(string name, Vector3 size, string tag, int layer)
    {
        GameObject go = Obj(name, tag: tag, layer: layer);
        Box(go, size);
        return EngineLoop.MakeAsset(go);
    }

    /// <summary>The trail and boost flames, the brake light and the exhaust colour every car has.</summary>
    static void Effects<T>(T car, Transform t) where T : Component
    {
        car.Set("trailFire", Particles("trailFire", t, 2));
        car.Set("addOilFire", Particles("addOilFire", t, 2));
        car.Set("carLight", new Material(Shader.Find("Standard")));
        car.Set("minColor", new Color(0.3f, 0.3f, 0.3f, 0.5f));
        car.Set("m_MaximumSteerAngle", 25f);
        car.Set("m_SteerHelper", 0.6f);
        car.Set("m_TractionControl", 0.3f);
        car.Set("m_FullTorqueOverAllWheels", 2500f);
        car.Set("m_ReverseTorque", 500f);
        car.Set("m_BrakeTorque", 20000f);
        car.Set("m_SlipLimit", 0.3f);
        car.Set("m_SpeedType", 1);
        car.Set("m_CentreOfMassOffset", new Vector3(0, -0.5f, 0));
    }

    static void PlayerCar(string name, Transform parent)
    {
        GameObject car = Obj(name, parent, "Player", Player);
        car.AddComponent<Rigidbody>().mass = 1000;
        Box(car, new Vector3(2, 1, 4));
        Weapons(car.transform);
        var wheels = Wheels(car.transform, "WheelColliders", "WheelMeshes", 4, 2, 3);
        AudioSource engine = Obj("EngineAudio", car.transform).AddComponent<AudioSource>();
        AudioSource danQi = Obj("DanQiAudio", car.transform).AddComponent<AudioSource>();
        danQi.clip = AudioClip.Create("DanQi", 1, 1, 44100, false);
        Box(Obj("PlayerColCheck", car.transform, "PlayerColCheck"), new Vector3(3, 2, 5), true);
        CarController controller = car.AddComponent<CarController>();
        controller.Set("m_WheelColliders", wheels.cols).Set("m_WheelMeshes", wheels.meshes);
        Effects(controller, car.transform);
        controller.trailColor = new Gradient();
        controller.skidTrailColor = new Gradient();
        controller.source2 = engine;
        controller.sourceDanQi = danQi;
        car.AddComponent<CarUseControl>();
    }

    static GameObject EnemyCar(string name, int hp)
    {
        GameObject car = Obj(name, tag: "Enemy", layer: Enemy);
        car.AddComponent<Rigidbody>().mass = 1000;
        Box(car, new Vector3(2, 1, 4));
        Weapons(car.transform);
        var wheels = Wheels(car.transform, "WheelColliders", "WheelMeshes", 4, 2, 3);
        Box(Obj("EnemyColCheck", car.transform, "EnemyColCheck"), new Vector3(3, 2, 5), true);
        EnemyAI ai = car.AddComponent<EnemyAI>();
        ai.Set("m_WheelColliders", wheels.cols).Set("m_WheelMeshes", wheels.meshes);
        Effects(ai, car.transform);
        ai.rayPoints = RayPoints(car.transform, 2);
        ai.maskEludeBarrier = (1 << Barrier) | (1 << Wall) | (1 << Building);
        ai.maskFollowUp = (1 << Player) | (1 << Enemy);
        car.AddComponent<global::EnemyCar>().HP = hp;
        return EngineLoop.MakeAsset(car);
    }

    static void Boss(Vector3 at)
    {
        GameObject boss = Obj("boss", tag: "Enemy", layer: Enemy);
        boss.transform.position = at;
        boss.AddComponent<Rigidbody>().mass = 5000;
        Box(boss, new Vector3(4, 2, 8));
        var wheels = Wheels(boss.transform, "wheelCols", "wheelMeshs", 10, 8, 9);
        Box(Obj("EnemyColCheck", boss.transform, "EnemyColCheck"), new Vector3(5, 3, 9), true);
        EnemyBossAI ai = boss.AddComponent<EnemyBossAI>();
        ai.Set("m_WheelColliders", new WheelCollider[10]).Set("m_WheelMeshes", new GameObject[10]);
        ai.wheelCols = wheels.colNote;
        ai.wheelMeshs = wheels.meshNote.gameObject;
        Effects(ai, boss.transform);
        ai.rayPoints = RayPoints(boss.transform, 4);
        ai.maskEludeBarrier = (1 << Barrier) | (1 << Wall) | (1 << Building);
        ai.maskFollowUp = 1 << Player;
        global::EnemyCar health = boss.AddComponent<global::EnemyCar>();
        health.HP = 30;
        health.isBoss = true;
    }
}
