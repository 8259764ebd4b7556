// The game's scenes and resources, built in code as the engine would load them from the project:
// 0 start, 1 hall, 2 garage, 3 match, and the Umeng demo scenes by name. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    public static void Register()
    {
        EngineLoop.AddScene(0, "Start", BuildStart);
        EngineLoop.AddScene(1, "Hall", BuildHall);
        EngineLoop.AddScene(2, "Garage", BuildGarage);
        EngineLoop.AddScene(3, "Match", BuildMatch);
        EngineLoop.AddScene(100, "UmengDemo", () => Obj("Entry").AddComponent<Entry>());
        EngineLoop.AddScene(101, "AnalyticsEntry", () => Obj("AnalyticsEntry").AddComponent<AnalyticsEntry>());
        RegisterResources();
    }

    static void BuildStart()
    {
        Obj("UmengManager").AddComponent<UmengManager>();
        Obj("EventSystem").AddComponent<DontDestory>();
        Obj("GameStart").AddComponent<GameStart>();
    }

    static void BuildHall()
    {
        GameObject canvas = UI("Canvas", null, Screen.width, Screen.height);
        GameObject start = UI("StartButton", canvas.transform, 300, 100);
        start.AddComponent<Image>();
        start.AddComponent<Button>();
        canvas.AddComponent<SceneUI>().btn = start.transform;
    }

    /// <summary>What the pool and AudioManager load: wrecks, effects and clips.</summary>
    static void RegisterResources()
    {
        foreach (string car in new[] { "car0", "car1", "car2", "car3", "car4", "car5", "enemy0", "enemy1", "boss" })
        {
            string name = car;
            Resources.Register("Enemy/" + name + "_Destroyed", () =>
            {
                GameObject wreck = Obj(name + "_Destroyed");
                Box(wreck, new Vector3(2, 1, 4));
                if (name != "boss") Weapons(wreck.transform);
                return wreck;
            });
        }
        Effect("FPX/Explosion_Large", 2f, go => go.AddComponent<ParticleSystem>());
        Effect("FPX/huohuaEffect", 0.5f, go => go.AddComponent<ParticleSystem>());
        Effect("Audios/ZhuangJiObj", 1f, go => go.AddComponent<AudioSource>().clip = AudioClip.Create("ZhuangJi", 1, 1, 44100, false));
        Resources.Register("FPX/ShowKill", () =>
        {
            GameObject label = UI("ShowKill", null, 200, 50);
            label.AddComponent<Text>();
            label.AddComponent<BloodReusable>().destoryTimer = 1f;
            return label;
        });
        Resources.Register("Audios/Skid", () => AudioClip.Create("Skid", 1, 1, 44100, false));
    }

    static void Effect(string path, float timer, System.Action<GameObject> add)
    {
        Resources.Register(path, () =>
        {
            GameObject go = Obj(path.Substring(path.IndexOf('/') + 1));
            add(go);
            go.AddComponent<BloodReusable>().destoryTimer = timer;
            return go;
        });
    }
}
