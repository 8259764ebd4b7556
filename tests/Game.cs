// Test helper: runs the game in the host from a scene with an empty (or given) data folder, and
// fails the test if a script exception was logged.
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly Host Host = new Host();
    public readonly StringWriter Log = new StringWriter();
    public readonly string Dir = Directory.CreateTempSubdirectory("car-game").FullName;

    /// <summary>The save state as a new process has it (it is static, as in the game).</summary>
    static readonly string Fresh = JsonMapper.ToJson(new SeriData());

    public Game(string scene = "0", Action<string> prepare = null)
    {
        JsonMapper.ToObject<SeriData>(Fresh);
        PlayerInfoUI.isBossDie = false;
        prepare?.Invoke(Dir);
        Host.Out = Log;
        Host.Start(scene, Dir);
    }

    /// <summary>From the start, through the hall into the garage, once the login check is done.</summary>
    public static Game Garage(Action<JsonData> edit = null)
    {
        var game = new Game();
        if (edit != null) Edit(game.Dir, edit);
        game.Run("tap Canvas EnterSceneTwo");
        game.Until(() => game.Save["day"].ToString() != "0" || game.Log.ToString().Contains("Exception"));
        return game;
    }

    /// <summary>From the garage into a match; lend decides MuchCar's one-in-ten draw.</summary>
    public static Game Match(Action<JsonData> edit = null, bool lend = false)
    {
        Game game = Garage(edit);
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if ((UnityEngine.Random.Range(0, 10) == 0) != lend) continue;
            UnityEngine.Random.InitState(seed);
            break;
        }
        game.Run("tap Cars EnterGame", "frames 2");
        return game;
    }

    /// <summary>The path of the player's active car.</summary>
    public string Car
    {
        get
        {
            foreach (Transform t in Find("PlayerController").transform) if (t.gameObject.activeSelf) return "PlayerController/" + t.name;
            return null;
        }
    }

    /// <summary>The player touches the first enemy, then it hits a wall: a kill credited to the player. Returns it.</summary>
    public Transform Kill()
    {
        Transform enemy = Find("EnemyNote").transform.GetChild(0);
        string path = "EnemyNote/" + enemy.name;
        Run("collide enter " + Car + " " + path, "collide exit " + Car + " " + path, "collide enter Walls/Wall0 " + path);
        return enemy;
    }

    /// <summary>The HUD's kill count.</summary>
    public string Kills => Text("Canvas/PlayerInfoUI/killNumberNumbe/Text");

    public void Run(params string[] commands) { foreach (string c in commands) Host.Run(c); }

    public void Until(Func<bool> done, int maxFrames = 300)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Host.Run("frames 1");
        Assert.True(done(), "condition not reached; log:\n" + Log);
    }

    public GameObject Find(string path) => Host.Find(path);
    public T Get<T>(string path) => Find(path).GetComponent<T>();
    public string Text(string path) => Get<Text>(path).text;
    public bool Active(string path) => Find(path).activeInHierarchy;
    public JsonData Save => JsonMapper.ToObject(File.ReadAllText(Path.Combine(Dir, "HGFdata.Json")));
    public int SaveInt(string key) => int.Parse(Save[key].ToString());

    /// <summary>Rewrites fields of the save file before the game reads it.</summary>
    public static void Edit(string dir, Action<JsonData> edit)
    {
        string file = Path.Combine(dir, "HGFdata.Json");
        JsonData data = JsonMapper.ToObject(File.ReadAllText(file));
        edit(data);
        File.WriteAllText(file, data.ToJson());
    }

    public void Dispose()
    {
        string log = Log.ToString();
        EngineLoop.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
        Assert.False(log.Contains("Exception:"), "a script exception was logged:\n" + log);
    }
}
