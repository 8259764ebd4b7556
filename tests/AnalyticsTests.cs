/*
 * Checks, through the host's log and scene state, that the Umeng calls fire exactly once over a
 * session, that the back key finishes the level and quits, and that the demo menus load only
 * scenes in the build. A second class covers library pieces: the JSON save round trip, the default
 * tables, the singleton base, a two-key dictionary and the post-effect material. Each test builds
 * a Game, and disposing it fails the test if a script exception was logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    /// <summary>
    /// Only whole trimmed log lines are compared, so a count of 1 shows the event was logged
    /// exactly once; a line with extra words after the event would not be counted.
    /// </summary>
    static int Count(Game game, string line) => game.Log.ToString().Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void J22_UmengReportsTheSessionAndTheBackKeyQuits()
    {
        using var game = new Game();
        // Creating the game runs the start scene, which has already logged init, sign-in and level
        // start before any command is sent.
        Assert.Equal(1, Count(game, "Umeng: analytics init"));
        Assert.Equal(1, Count(game, "Umeng: profile sign-in YOUR_UMENG_APPKEY Android"));
        Assert.Equal(1, Count(game, "Umeng: start level your level ID"));
        // Pause and resume are sent after entering the second scene, and UmengManager is still
        // found afterwards, so it outlives the scene change.
        game.Run("tap Canvas EnterSceneTwo", "pause", "resume");
        Assert.NotNull(game.Find("UmengManager"));
        Assert.Equal(1, Count(game, "Umeng: pause"));
        Assert.Equal(1, Count(game, "Umeng: resume"));
        Assert.False(game.Host.Quit);
        // Escape must log finish level and then kill process, and set the host's Quit flag, which
        // was false just before.
        game.Run("key Escape");
        Assert.Equal(1, Count(game, "Umeng: finish level your level ID"));
        Assert.Equal(1, Count(game, "Umeng: kill process"));
        Assert.True(game.Host.Quit);
    }

    [Fact]
    public void J23_TheDemoMenusLoadTheirScenesAndRefuseScenesNotInTheBuild()
    {
        using var game = new Game("UmengDemo");
        game.Run("gui Push");
        // PushDemo is not in the build, so the load logs an error and the demo scene stays active.
        Assert.Contains("Error: Scene 'PushDemo' couldn't be loaded", game.Log.ToString());
        Assert.Equal("UmengDemo", EngineLoop.ActiveScene);
        // The extra frame lets the new scene run its start code, which logs analytics start and
        // log enabled true.
        game.Run("gui AnalyticsEntry", "frames 1");
        Assert.Equal("AnalyticsEntry", EngineLoop.ActiveScene);
        Assert.Equal(1, Count(game, "Umeng: analytics start"));
        Assert.Equal(1, Count(game, "Umeng: log enabled true"));
        game.Run("gui Dplus");
        Assert.Contains("Error: Scene 'Dplus' couldn't be loaded", game.Log.ToString());
        Assert.Equal("AnalyticsEntry", EngineLoop.ActiveScene);
        // Back returns to the demo menu even after a refused load.
        game.Run("gui back");
        Assert.Equal("UmengDemo", EngineLoop.ActiveScene);
    }
}

public class LibraryTests
{
    [Fact]
    public void J24_DataManagerSavesAndLoadsTheStaticSaveState()
    {
        using var game = new Game();
        // SeriData's fields are static, so this round trip sets them, saves, clears them and
        // reloads from the file; Game's constructor restores a fresh copy, so earlier tests do not
        // leak into this one.
        SeriData.coin = 42;
        SeriData.isTask[3] = true;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        // The file on disk must equal what GetJsonString reads back, so save and read use the same
        // path and text.
        Assert.Equal(DataManager.Instance.GetJsonString(), File.ReadAllText(Path.Combine(game.Dir, "HGFdata.Json")));
        Assert.Equal("42", DataManager.Instance.ToJsonData()["coin"].ToString());
        SeriData.coin = 0;
        SeriData.isTask[3] = false;
        DataManager.Instance.ToSeriData();
        Assert.Equal(42, SeriData.coin);
        Assert.True(SeriData.isTask[3]);
        // Six cars after loading shows that the car table survives the round trip along with the
        // changed fields.
        Assert.Equal(6, SeriData.cars.Count);
    }

    [Fact]
    public void J24_SaveHasTheDefaultTables()
    {
        using var game = new Game();
        var save = new Save();
        save.InitData();
        Assert.Equal(6, save.cars.Count);
        Assert.Equal(Enumerable.Range(0, 6), save.cars.Select(c => c.id));
        // Every default car starts above its own base values for HP, speed and weight.
        Assert.All(save.cars, c => Assert.True(c.hp > c.hpBase && c.speed > c.speedBase && c.weight > c.weightBase));
        Assert.Equal(new[] { 0, 300, 500, 600, 800, 1000 }, save.cars.Select(c => c.unlockPrice));
        // InitData also fills the static SeriData tables, read here through string keys; only car
        // 0 starts owned.
        Assert.Equal(600, SeriData.isWeapon["5"].price4);
        Assert.Equal(-5, SeriData.weaponPro["4"].hp);
        Assert.True(SeriData.isUse["0"]);
        Assert.False(SeriData.isUse["1"]);
    }

    [Fact]
    public void J24_MonoSingletonMakesAnInstanceTheLastAwakeWinsAndASceneLoadMakesANewOne()
    {
        using var game = new Game();
        // The first Instance access with no component present creates a GameObject named after the
        // type.
        ToolCtl made = ToolCtl.Instance;
        Assert.Equal("ToolCtl", made.name);
        Assert.Same(made, ToolCtl.Instance);
        // A second component's Awake takes over Instance.
        ToolCtl second = new GameObject("second").AddComponent<ToolCtl>();
        Assert.Same(second, ToolCtl.Instance);
        game.Run("tap Canvas EnterSceneTwo");
        // After a scene load the second component is destroyed and compares false, and Instance
        // hands out a new live one.
        Assert.False(second);
        Assert.NotSame(second, ToolCtl.Instance);
        Assert.True(ToolCtl.Instance);
    }

    [Fact]
    public void J24_MultiKeyDictionaryReadsAddOnlyThroughTheIndexer()
    {
        var d = new MultiKeyDictionary<string, int, bool>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.Empty(d);
        // ContainsKey does not add a first key, but the indexer does: reading d["a"] creates an
        // empty inner table to write into.
        d["a"][1] = true;
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
        Assert.Empty(d["b"]);
        // Two entries: "a" from the write and "b" from the read inside Assert.Empty.
        Assert.Equal(2, d.Count);
    }

    [Fact]
    public void J24_PostEffectBaseMakesAMaterialOnlyForASupportedShader()
    {
        using var game = Game.Match();
        RadiaLblur blur = Camera.main.GetComponent<RadiaLblur>();
        blur.lerpFactor = 0.4f;
        // One frame copies lerpFactor into the material's _LerpFactor.
        game.Run("frames 1");
        Assert.Equal(0.4f, blur._Material.GetFloat("_LerpFactor"));
        Assert.Same(blur.shader, blur._Material.shader);

        RadiaLblur none = new GameObject("cam").AddComponent<RadiaLblur>();
        // A component without a shader gives no material.
        Assert.Null(none._Material);
        none.shader = Shader.Find("Unsupported");
        // A found but unsupported shader still gives none; once it is supported, the next read
        // creates the material.
        none.shader.isSupported = false;
        Assert.Null(none._Material);
        none.shader.isSupported = true;
        Assert.NotNull(none._Material);
    }
}
