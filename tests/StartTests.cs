/*
 * Covers start-up: the default save written on first launch, a changed save that survives a
 * relaunch, the pulsing start button and the move to the Garage. Every test builds a new Game, and
 * some shape its save folder beforehand through the prepare callback. Each then checks the save or
 * the active scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void J1_FirstLaunchWritesTheDefaultSaveAndOpensTheHall()
    {
        // On a fresh machine the save folder does not exist yet.
        using var game = new Game(prepare: d => Directory.Delete(d));
        var save = game.Save;
        // Six cars each start at hp level 0 with no weapon (-1), and car 0 is in use and selected.
        // All 14 tasks start unfinished.
        Assert.Equal(6, save["cars"].Count);
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal("0", save["keyValuePairs"][i.ToString()]["hpLevel"].ToString()));
        Assert.Equal("True", save["isUse"]["0"].ToString());
        Assert.Equal("0", save["sureCar"].ToString());
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal("-1", save["sureWeaponId"][i.ToString()].ToString()));
        Assert.Equal(14, save["isTask"].Count);
        Assert.All(Enumerable.Range(0, 14), i => Assert.Equal("False", save["isTask"][i].ToString()));
        Assert.Equal("Hall", EngineLoop.ActiveScene);
        Assert.NotNull(game.Find("UmengManager"));
    }

    [Fact]
    public void J1_ASecondLaunchKeepsAChangedSave()
    {
        string dir;
        // The first game's save, with 777 coins, is copied beside its folder so it outlives that
        // game's disposal. The second game's prepare copies it into its own folder.
        using (var first = new Game()) { dir = first.Dir; Game.Edit(dir, d => d["coin"] = 777); File.Copy(Path.Combine(dir, "HGFdata.Json"), dir + ".json", true); }
        using var second = new Game(prepare: d => File.Copy(dir + ".json", Path.Combine(d, "HGFdata.Json")));
        Assert.Equal(777, second.SaveInt("coin"));
        Assert.Equal("Hall", EngineLoop.ActiveScene);
        // Removes the copy left beside the first game's folder.
        File.Delete(dir + ".json");
    }

    [Fact]
    public void J2_TheStartButtonPulsesAndEnterSceneTwoOpensTheGarage()
    {
        using var game = new Game();
        Transform button = game.Find("Canvas/StartButton").transform;
        float max = 0;
        // Samples the button's x scale once a frame for 60 frames and keeps the largest value.
        for (int i = 0; i < 60; i++) { game.Run("frames 1"); max = System.Math.Max(max, button.localScale.x); }
        // A peak above 1.05 shows the button grows, and the final scale sitting below that peak
        // shows it shrinks again.
        Assert.True(max > 1.05f);
        Assert.True(button.localScale.x < max, "the pulse restarts");
        game.Run("tap Canvas EnterSceneTwo");
        Assert.Equal("Garage", EngineLoop.ActiveScene);
    }
}
