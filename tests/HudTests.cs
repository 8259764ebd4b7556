/*
 * Drives a running match through the Game test harness and checks the in-match HUD: kill streak
 * scoring, the camera mode and weapon markers, the car reset, the settlement flow for coins and
 * stamina, effect pooling and scene helpers. Every test opens a match with Game.Match, sometimes
 * after editing the save data it starts from. It then acts through Kill, taps and frame runs, and
 * reads scene objects, texts and saved integers back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    [Fact]
    public void J19_AStreakOfSixOrMoreCountsTwoAndEndsAfterSixSeconds()
    {
        using var game = Game.Match();
        // Seven kills give 8, not 7. The first six score one each, and the seventh comes while a
        // six-kill streak stands, so it scores two: 6 + 2 = 8.
        for (int i = 0; i < 7; i++) game.Kill();
        Assert.Equal("8", game.Kills);
        // The streak banner is a Text child of showKillPos, matched here by its exact text.
        Assert.Contains(game.Find("Canvas/PlayerInfoUI/showKillPos").transform.Cast<Transform>(), t => t.GetComponent<Text>().text == "7连杀");
        // At the 50 frames a second that Canvas/FPS reports, 310 frames is 6.2 s, just past the
        // six-second streak window. The next kill therefore scores one: 8 + 1 = 9.
        game.Run("frames 310");
        game.Kill();
        Assert.Equal("9", game.Kills);
    }

    [Fact]
    public void J19_TheHudShowsTheCameraModeWeaponAndResetsTheCar()
    {
        // The lambda edits the save data the match starts from: camera mode 1, and weapon 2 for
        // car 0, which is the car the default save selects.
        using var game = Game.Match(d => { d["cameraMode"] = 1; d["sureWeaponId"]["0"] = 2; });
        Assert.True(game.Active("Canvas/PlayerInfoUI/cameraNote/mode1"));
        Assert.False(game.Active("Canvas/PlayerInfoUI/cameraNote/mode0"));
        Assert.True(game.Active(game.Car + "/weapons/weapon2"));
        Transform car = game.Find(game.Car).transform;
        car.position = new Vector3(50, 3, 50);
        game.Get<Rigidbody>(game.Car).velocity = new Vector3(10, 0, 0);
        // The car is first moved away and given speed so the reset has something to undo.
        // Afterwards it must sit at (0, 0.5, 0) with a yaw of 90 degrees, compared to one decimal
        // place.
        game.Run("tap Canvas/PlayerInfoUI CarReset");
        Assert.Equal(new Vector3(0, 0.5f, 0), car.position);
        Assert.Equal(90f, car.eulerAngles.y, 1);
    }

    [Fact]
    public void J20_ExitGamePaysTenCoinsAKillAndSavesTheTasks()
    {
        using var game = Game.Match(d => d["coin"] = 5);
        game.Kill();
        game.Kill();
        game.Run("tap Canvas/PlayerInfoUI ExitGame", "frames 5");
        Assert.Equal("Garage", EngineLoop.ActiveScene);
        // Starting from 5 coins, two kills at ten coins each save 5 + 20 = 25. The popup shows
        // only the 20 earned, and total and best kills both record 2.
        Assert.Equal(25, game.SaveInt("coin"));
        Assert.Equal(2, game.SaveInt("totalKill"));
        Assert.Equal(2, game.SaveInt("maxKill"));
        Assert.Equal("金币20", game.Text("Canvas/popups/levelFull"));
    }

    [Fact]
    public void J20_TheAdPaysFiveTimesTheCoins()
    {
        using var game = Game.Match();
        game.Kill();
        // DoubleGetCoin only opens the doubleCoin offer in place of the jieSuan panel.
        // OnClickCoinNo swaps them back without paying anything.
        game.Run("tap Canvas/PlayerInfoUI DoubleGetCoin");
        Assert.True(game.Find("Canvas/PlayerInfoUI/settlement/doubleCoin").activeSelf);
        Assert.False(game.Find("Canvas/PlayerInfoUI/settlement/jieSuan").activeSelf);
        game.Run("tap Canvas/PlayerInfoUI OnClickCoinNo");
        Assert.False(game.Find("Canvas/PlayerInfoUI/settlement/doubleCoin").activeSelf);
        Assert.True(game.Find("Canvas/PlayerInfoUI/settlement/jieSuan").activeSelf);
        // Accepting the offer pays one kill's 10 coins five times, giving 50, and leaves for the
        // Garage.
        game.Run("tap Canvas/PlayerInfoUI DoubleGetCoin", "tap Canvas/PlayerInfoUI GetDoubleCoin");
        Assert.Equal("Garage", EngineLoop.ActiveScene);
        Assert.Equal(50, game.SaveInt("coin"));
    }

    [Fact]
    public void J20_FightingAgainSpendsStaminaOrOffersTheStaminaAd()
    {
        using var game = Game.Match();
        game.Kill();
        // Playing again after one kill reloads the Match scene with the kill counter at zero. It
        // spends stamina down to 8 and still banks that kill's 10 coins.
        game.Run("tap Canvas/PlayerInfoUI FightingAgain", "frames 2");
        Assert.Equal("Match", EngineLoop.ActiveScene);
        Assert.Equal("0", game.Kills);
        Assert.Equal(8, game.SaveInt("physicalPower"));
        Assert.Equal(10, game.SaveInt("coin"));

        // Game.Edit rewrites the save in the game's folder during the match. The next
        // FightingAgain then finds zero stamina and opens the tlbz panel instead of restarting.
        Game.Edit(game.Dir, d => d["physicalPower"] = 0);
        game.Run("tap Canvas/PlayerInfoUI FightingAgain");
        Assert.True(game.Find("Canvas/PlayerInfoUI/settlement/tlbz").activeSelf);
        Assert.False(game.Find("Canvas/PlayerInfoUI/settlement/jieSuan").activeSelf);
        game.Run("tap Canvas/PlayerInfoUI OnClickNo");
        Assert.False(game.Find("Canvas/PlayerInfoUI/settlement/tlbz").activeSelf);
        // GetPhysicalPower refills stamina to 10 and leaves for the Garage, where the popup
        // reports the refill.
        game.Run("tap Canvas/PlayerInfoUI FightingAgain", "tap Canvas/PlayerInfoUI GetPhysicalPower", "frames 3");
        Assert.Equal("Garage", EngineLoop.ActiveScene);
        Assert.Equal(10, game.SaveInt("physicalPower"));
        Assert.Equal("体力10", game.Text("Canvas/popups/levelFull"));
    }

    [Fact]
    public void J21_PooledEffectsReturnAndAreReused()
    {
        using var game = Game.Match();
        game.Kill();
        // Holding the clone's Transform lets the test tell later whether the same object comes
        // back.
        Transform explosion = game.Find("PoolNote/Explosion_Large(Clone)").transform;
        Assert.True(explosion.gameObject.activeSelf);
        // After 110 frames the effect is inactive but still present, so it went back to the pool
        // rather than being destroyed.
        game.Run("frames 110");
        Assert.False(explosion.gameObject.activeSelf);
        game.Kill();
        Assert.True(explosion.gameObject.activeSelf);
        // A single clone after the second kill shows that the pooled object was reused, not
        // instantiated again.
        Assert.Single(game.Find("PoolNote").transform.Cast<Transform>(), t => t.name == "Explosion_Large(Clone)");
    }

    [Fact]
    public void J21_SceneHelpers()
    {
        using var game = Game.Match();
        // The FPS label reads 50, and the Crate keeps a velocity of 0.1 along x.
        Assert.Equal("50", game.Text("Canvas/FPS"));
        Assert.Equal(new Vector3(0.1f, 0, 0), game.Get<Rigidbody>("Crate").velocity);
        Assert.NotNull(game.Find("EventSystem"));
        Assert.NotNull(game.Find("UmengManager"));
        Transform wheel = game.Find(game.Car + "/WheelColliders/wheel3").transform;
        GameObject trail = wheel.Find("SkidTrail").gameObject;
        game.Run("frames 100");
        // Unity's bool conversion of an Object is false once it is destroyed, so this shows the
        // trail still exists while it hangs under its wheel.
        Assert.True(trail);
        // With the wheel detached, the trail must be destroyed within the next 260 frames.
        wheel.SetParent(null);
        game.Run("frames 260");
        Assert.False(trail);
    }
}
