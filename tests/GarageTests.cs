/*
 * Drives the garage through taps on the Cars object and its canvas, and checks both the UI and the
 * save file after each action: browsing and confirming cars, stat upgrades and their limits,
 * unlocking cars in order, buying weapons, rewarded-ad popups, volume settings, entering a match
 * and claiming tasks. The save is changed before the garage reads it through Garage's edit
 * callback, or later through Game.Edit, which the garage picks up on its next read of the file.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Car ids are string keys in isUse; true means owned.
    /// </summary>
    static void Owned(JsonData d, int car) => d["isUse"][car.ToString()] = true;

    [Fact]
    public void J3_TheGarageOpensOnTheSavedCarAndShowsTheMatchRewardOnce()
    {
        // Car 2 selected and owned, 1000 coins, a 50-coin match reward waiting, and five ads left.
        using var game = Game.Garage(d => { d["sureCar"] = 2; Owned(d, 2); d["coin"] = 1000; d["getCoin"] = 50; d["adCount"] = 5; });
        // The row sits at x 40 for car 2; with car 5 at 100 and car 0 at 0, each slot is 20 units
        // wide.
        Assert.Equal(40f, game.Find("Cars").transform.position.x);
        Assert.True(game.Active("Cars/2/jt"));
        Assert.False(game.Active("Cars/0/jt"));
        Assert.Equal("1000", game.Text("Canvas/coin"));
        Assert.Equal("10", game.Text("Canvas/physicalPower"));
        Assert.Equal("5", game.Text("Canvas/adCount1"));
        // Red is car 2's base HP of 18, and green is 28 with its levels added.
        Assert.Equal(18, game.Get<Slider>("Canvas/property/baseHp_red").value);
        Assert.Equal(28, game.Get<Slider>("Canvas/property/levelHp_green").value);
        Assert.Equal("180", game.Text("Canvas/property/speed_current"));
        Assert.Equal("生命值+10", game.Text("Canvas/shuXin"));
        Assert.Equal("300金币", game.Text("Canvas/price"));
        // An owned car shows confirm, not unlock; the ad mark shows while ads remain, and the task
        // mark stays off.
        Assert.True(game.Active("Canvas/sure"));
        Assert.False(game.Active("Canvas/unlock"));
        Assert.True(game.Active("Canvas/gantan_ad"));
        Assert.False(game.Active("Canvas/gantan_task"));
        // The waiting match reward pops up with its 50 coins.
        Assert.True(game.Active("Canvas/popups/levelFull"));
        Assert.Equal("金币50", game.Text("Canvas/popups/levelFull"));
        // The marker over the selected car bobs.
        float y = game.Find("Cars/2/jt").transform.position.y;
        game.Run("frames 10");
        Assert.NotEqual(y, game.Find("Cars/2/jt").transform.position.y);

        // Leaving and re-entering does not show the reward again, because getCoin was set to 0
        // once it was shown.
        game.Run("tap Cars ReturnHall", "tap Canvas EnterSceneTwo", "frames 5");
        Assert.False(game.Active("Canvas/popups/levelFull"));
        Assert.Equal(0, game.SaveInt("getCoin"));
    }

    [Fact]
    public void J3_AMaxedStatHidesItsButtonAndALockedCarShowsItsPrice()
    {
        // At HP level 7 the HP button is hidden, while speed can still be upgraded.
        using var game = Game.Garage(d => d["keyValuePairs"]["0"]["hpLevel"] = 7);
        Assert.False(game.Active("Canvas/property/hp_button"));
        Assert.True(game.Active("Canvas/property/speed_button"));
        // From car 0, SelectCar -1 moves to car 1, which is locked, so unlock shows its 300 price.
        game.Run("tap Cars SelectCar -1", "frames 20");
        Assert.True(game.Active("Canvas/unlock"));
        Assert.Equal("300解锁", game.Text("Canvas/unlock/Text"));
    }

    [Fact]
    public void J4_BrowsingSlidesTheRowAndStopsAtBothEnds()
    {
        using var game = Game.Garage(d => d["sureCar"] = 4);
        Transform row = game.Find("Cars").transform;
        // From car 4, two steps of -1 stop at car 5 with no wrap, and the row settles at x 100.
        game.Run("tap Cars SelectCar -1", "tap Cars SelectCar -1");
        Assert.Equal(5, game.Get<CarData>("Cars").carId);
        game.Run("frames 20");
        Assert.Equal(100f, row.position.x, 3);
        game.Run("tap Cars SelectCar -1", "frames 20");
        Assert.Equal(5, game.Get<CarData>("Cars").carId);
        // Six steps of +1 from car 5 stop at car 0, at x 0.
        for (int i = 0; i < 6; i++) game.Run("tap Cars SelectCar 1", "frames 20");
        Assert.Equal(0, game.Get<CarData>("Cars").carId);
        Assert.Equal(0f, row.position.x, 3);
    }

    [Fact]
    public void J5_AnUpgradeCosts100CoinsALevel()
    {
        using var game = Game.Garage(d => d["coin"] = 250);
        // Each tap costs 100 whatever its step: 250 minus 200 leaves 50. HP rises by 1 and speed
        // by 10.
        game.Run("tap Cars WriteIntoText_HP 1", "tap Cars WriteIntoText_Speed 10");
        Assert.Equal(50, game.SaveInt("coin"));
        Assert.Equal("50", game.Text("Canvas/coin"));
        Assert.Equal("1", game.Save["keyValuePairs"]["0"]["hpLevel"].ToString());
        Assert.Equal("10", game.Save["keyValuePairs"]["0"]["speedLevel"].ToString());
        Assert.Equal("19", game.Text("Canvas/property/hp_current"));
        Assert.Equal("160", game.Text("Canvas/property/speed_current"));
    }

    [Fact]
    public void J5_UpgradeRefusals()
    {
        // Control 15 plus 5 reaches its limit and hides its button, spending all 100 coins; speed
        // then has no coins, so the coin popup opens and the level stays 40.
        using var game = Game.Garage(d => { d["coin"] = 100; d["keyValuePairs"]["0"]["controLevel"] = 15; d["keyValuePairs"]["0"]["speedLevel"] = 40; });
        game.Run("tap Cars WriteIntoText_Contro 5");
        Assert.False(game.Active("Canvas/property/contro_button"));
        Assert.Equal(0, game.SaveInt("coin"));
        game.Run("tap Cars WriteIntoText_Speed 10");
        Assert.True(game.Active("Canvas/popups/getCoin"));
        Assert.True(game.Active("Canvas/property/speed_button"));
        Assert.Equal("40", game.Save["keyValuePairs"]["0"]["speedLevel"].ToString());
        // After closing the popup and moving to locked car 1, an upgrade is refused with a
        // message, and aSpeedLevel stays 0.
        game.Run("tap Cars OnClickNo", "tap Cars SelectCar -1", "frames 20", "tap Cars WriteIntoText_Aspeed 5");
        Assert.Equal("该车还未解锁,无法升级", game.Text("Canvas/popups/levelFull"));
        Assert.Equal("0", game.Save["keyValuePairs"]["1"]["aSpeedLevel"].ToString());
    }

    /// <summary>
    /// These levels meet the full-level check that unlocking car 1 requires of car 0.
    /// </summary>
    static void MaxCar0(JsonData d)
    {
        JsonData l = d["keyValuePairs"]["0"];
        l["hpLevel"] = 7; l["speedLevel"] = 50; l["aSpeedLevel"] = 20; l["weihtLevel"] = 400; l["controLevel"] = 20;
    }

    [Fact]
    public void J6_UnlockingACarPaysItsPrice()
    {
        using var game = Game.Garage(d => { d["coin"] = 1000; MaxCar0(d); });
        // Unlocking car 1 costs its price: 1000 minus 300 leaves 700, and confirm then shows.
        game.Run("tap Cars SelectCar -1", "frames 20", "tap Cars UnLockCar");
        Assert.Equal(700, game.SaveInt("coin"));
        Assert.Equal("True", game.Save["isUse"]["1"].ToString());
        Assert.True(game.Active("Canvas/sure"));
    }

    [Fact]
    public void J6_UnlockRefusals()
    {
        using var game = Game.Garage(d => d["coin"] = 1000);
        // Car 0 is not full, so the unlock is refused and car 1 stays locked.
        game.Run("tap Cars SelectCar -1", "frames 20", "tap Cars UnLockCar");
        Assert.Equal("上一辆车等级未满,无法解锁", game.Text("Canvas/popups/levelFull"));
        Assert.Equal("False", game.Save["isUse"]["1"].ToString());
        Game.Edit(game.Dir, d => { d["coin"] = 100; MaxCar0(d); });
        // After the edit, 80 frames let the refusal popup close; the unlock then fails for coins
        // and opens the coin popup.
        game.Run("frames 80", "tap Cars UnLockCar");
        Assert.True(game.Active("Canvas/popups/getCoin"));
        Assert.Equal("False", game.Save["isUse"]["1"].ToString());
    }

    [Fact]
    public void J6_AfterUnlockingACarOutOfOrderItIsTheOneThatMustBeMaxed()
    {
        using var game = Game.Garage(d => { d["coin"] = 5000; MaxCar0(d); });
        // Car 2 is unlocked straight after car 1 with car 0 maxed; maxLockNum then records car 2,
        // and the row's level total reads 28.
        game.Run("tap Cars SelectCar -1", "frames 20", "tap Cars SelectCar -1", "frames 20", "tap Cars UnLockCar");
        Assert.Equal(2, game.SaveInt("maxLockNum"));
        Assert.Equal(28, game.Get<CarData>("Cars").GetAllLevel());
    }

    [Fact]
    public void J7_ConfirmingACarSavesItAndMovesTheMarker()
    {
        using var game = Game.Garage(d => Owned(d, 1));
        game.Run("tap Cars SelectCar -1", "frames 20");
        Transform jt = game.Find("Cars/1/jt").transform;
        float rest = jt.position.y, top = rest;
        // Three confirms ten frames apart still lift the marker only 0.1 above rest over 60
        // frames, and car 1 is saved as chosen.
        for (int i = 0; i < 3; i++) game.Run("tap Cars SureCar", "frames 10");
        for (int i = 0; i < 60; i++, top = Math.Max(top, jt.position.y)) game.Run("frames 1");
        Assert.Equal(rest + 0.1f, top, 3);
        Assert.Equal(1, game.SaveInt("sureCar"));
        Assert.True(game.Active("Cars/1/jt"));
        Assert.False(game.Active("Cars/0/jt"));
    }

    [Fact]
    public void J8_BuyingAndViewingWeapons()
    {
        using var game = Game.Garage(d => d["coin"] = 2000);
        // Weapon 1 is previewed on car 0 with its stat text and an unlock button.
        game.Run("tap Cars SelectWeapon 1");
        Assert.Equal("攻击力+1", game.Text("Canvas/shuXin"));
        Assert.True(game.Active("Canvas/jieSuo_button"));
        Assert.True(game.Active("Cars/0/weapons/weapon1"));
        // 2000 minus 300 leaves 1700; the bought weapon is equipped, isFirstWeapon is set and task
        // 5's mask is hidden.
        game.Run("tap Cars CoinUnLockWeapon");
        Assert.Equal(1700, game.SaveInt("coin"));
        Assert.Equal("True", game.Save["isWeapon"]["0"]["weapon1"].ToString());
        Assert.Equal("1", game.Save["sureWeaponId"]["0"].ToString());
        Assert.False(game.Active("Canvas/jieSuo_button"));
        Assert.Equal("True", game.Save["isFirstWeapon"].ToString());
        Assert.False(game.Find("Canvas/achievement/tsak/5/mask").activeSelf);
        // Browsing away and back does not change the equipped weapon, and attack shows 2.
        game.Run("tap Cars SelectWeapon 0", "tap Cars SelectWeapon 1");
        Assert.Equal("1", game.Save["sureWeaponId"]["0"].ToString());
        Assert.Equal("2", game.Text("Canvas/property/atk"));
    }

    [Fact]
    public void J8_SlotFourNeedsTheFirstFour()
    {
        using var game = Game.Garage(d => d["coin"] = 5000);
        // Four steps reach slot 4, priced at 600, which is refused while the first four are not
        // owned; coins and isFirstWeapon stay unchanged.
        for (int i = 0; i < 4; i++) game.Run("tap Cars SelectWeapon 1");
        Assert.Equal("600金币", game.Text("Canvas/price"));
        game.Run("tap Cars CoinUnLockWeapon");
        Assert.Equal("需要前4个装备都解锁", game.Text("Canvas/popups/levelFull"));
        Assert.Equal(5000, game.SaveInt("coin"));
        Assert.Equal("False", game.Save["isFirstWeapon"].ToString());
        // After 80 frames the weapon ad popup still does not open for slot 4.
        game.Run("frames 80", "tap Cars ShowGetWeapon");
        Assert.False(game.Active("Canvas/popups/getWeapon"));
        for (int i = 0; i < 4; i++) game.Run("tap Cars SelectWeapon 0");
        // Slots 0 to 3 are bought in turn, 80 frames apart, and then slot 4: 5000 minus 4 times
        // 300 minus 600 leaves 2600.
        for (int i = 0; i < 4; i++) game.Run("tap Cars CoinUnLockWeapon", "frames 80", "tap Cars SelectWeapon 1");
        game.Run("tap Cars CoinUnLockWeapon");
        Assert.Equal(5000 - 4 * 300 - 600, game.SaveInt("coin"));
        Assert.Equal("True", game.Save["isCarAllWeapon"].ToString());
        Assert.False(game.Find("Canvas/achievement/tsak/6/mask").activeSelf);
    }

    [Fact]
    public void J9_RewardedAdsPayCoinsStaminaAndWeapons()
    {
        using var game = Game.Garage();
        // The coin ad pays 1000 from 0 and uses one of five ads; 80 frames pass between popups so
        // each one has closed.
        game.Run("tap Cars ShowGetCoin", "frames 30", "tap Cars OnClickYesGetCoin");
        Assert.Equal(1000, game.SaveInt("coin"));
        Assert.Equal(4, game.SaveInt("adCount"));
        Assert.Equal("4", game.Text("Canvas/adCount0"));
        Assert.False(game.Active("Canvas/popups/getCoin"));
        // The stamina ad adds 10 to the default 10.
        game.Run("frames 80", "tap Cars ShowGetPhysicalPower", "frames 30", "tap Cars OnClickYesGetPp");
        Assert.Equal(20, game.SaveInt("physicalPower"));
        Assert.Equal("20", game.Text("Canvas/physicalPower"));
        // The weapon ad gives weapon 1 without spending coins.
        game.Run("frames 80", "tap Cars SelectWeapon 1", "tap Cars ShowGetWeapon", "frames 30", "tap Cars OnClickYesGetWeapon");
        Assert.Equal("True", game.Save["isWeapon"]["0"]["weapon1"].ToString());
        Assert.Equal(1000, game.SaveInt("coin"));
    }

    [Fact]
    public void J9_PopupsOpenOneAtATimeAndCloseWhereTheyStarted()
    {
        using var game = Game.Garage();
        Transform coin = game.Find("Canvas/popups/getCoin").transform;
        float rest = coin.localPosition.y;
        // Round 0 closes one frame in, while the popup is still rising, and round 1 after 31
        // frames; both end back at rest and transparent.
        for (int round = 0; round < 2; round++)
        {
            // The first round closes during the rise.
            game.Run("tap Cars ShowGetCoin", "tap Cars ShowGetCoinSelf", "tap Cars ShowLevelFull x", "frames " + (1 + 30 * round));
            // While getCoin is open, the other two show calls are ignored.
            Assert.True(game.Active("Canvas/popups/getCoin"));
            Assert.False(game.Active("Canvas/popups/getCoinSelf"));
            Assert.False(game.Active("Canvas/popups/levelFull"));
            game.Run("tap Cars OnClickNo", "frames 40");
            Assert.False(game.Active("Canvas/popups/getCoin"));
            Assert.Equal(rest, coin.localPosition.y, 3);
            Assert.Equal(0f, coin.GetComponent<Image>().color.a);
        }
        Transform power = game.Find("Canvas/popups/getPhysicalPower").transform;
        // Starting getPhysicalPower at -50 shows that closing returns it to where it was when
        // opened, not to a fixed rest.
        power.localPosition = new Vector3(0, -50, 0);
        game.Run("tap Cars ShowGetPhysicalPower", "frames 40");
        Assert.Equal(40f, power.localPosition.y, 3);
        game.Run("tap Cars OnClickNo");
        Assert.False(game.Active("Canvas/popups/getPhysicalPower"));
        Assert.Equal(-50f, power.localPosition.y, 3);
    }

    [Fact]
    public void J9_TheCoinAdIsRefusedWhenTodaysCountIsUsedUp()
    {
        using var game = Game.Garage();
        // The ad count is cleared after the garage has loaded, so the coin ad pays nothing.
        Game.Edit(game.Dir, d => d["adCount"] = 0);
        game.Run("tap Cars ShowGetCoin", "tap Cars OnClickYesGetCoin");
        Assert.Equal(0, game.SaveInt("coin"));
    }

    [Fact]
    public void J10_SettingsShowSaveAndApplyTheVolumes()
    {
        // The saved music volume 0.25 fills its slider and sets AudioManager's volume on opening.
        using var game = Game.Garage(d => d["yyAudio"] = 0.25);
        game.Run("tap Cars Setting");
        Assert.True(game.Active("Canvas/setting"));
        Assert.Equal(0.25, game.Get<Slider>("Canvas/setting/yy_slider").value);
        Assert.Equal(0.25f, game.Get<AudioSource>("AudioManager").volume);
        game.Get<Slider>("Canvas/setting/yy_slider").value = 0.75;
        game.Get<Slider>("Canvas/setting/yx_slider").value = 0.1;
        // Saving writes both slider values and applies the music one; exiting without saving only
        // closes the panel.
        game.Run("tap Cars SaveAudioInfo");
        Assert.False(game.Active("Canvas/setting"));
        Assert.Equal(0.75, double.Parse(game.Save["yyAudio"].ToString()), 3);
        Assert.Equal(0.1, double.Parse(game.Save["yxAudio"].ToString()), 3);
        Assert.Equal(0.75f, game.Get<AudioSource>("AudioManager").volume, 3);
        game.Run("tap Cars Setting", "tap Cars ExitSetting");
        Assert.False(game.Active("Canvas/setting"));
    }

    [Fact]
    public void J11_EnteringAMatchSpendsStamina()
    {
        using var game = Game.Garage();
        // Entering a match loads Match and spends one of the 10 stamina.
        game.Run("tap Cars EnterGame");
        Assert.Equal("Match", EngineLoop.ActiveScene);
        Assert.Equal(9, game.SaveInt("physicalPower"));
    }

    [Fact]
    public void J11_WithNoStaminaTheStaminaPopupOpens()
    {
        using var game = Game.Garage();
        // With 0 stamina the garage stays and the stamina popup opens; ReturnHall still leaves it.
        Game.Edit(game.Dir, d => d["physicalPower"] = 0);
        game.Run("tap Cars EnterGame");
        Assert.Equal("Garage", EngineLoop.ActiveScene);
        Assert.True(game.Active("Canvas/popups/getPhysicalPower"));
        game.Run("tap Cars ReturnHall");
        Assert.Equal("Hall", EngineLoop.ActiveScene);
    }

    [Fact]
    public void J12_AMetTaskIsClaimedForItsCoins()
    {
        // 60 kills against a target of 50 make task 2 claimable while task 3 stays masked.
        using var game = Game.Garage(d => { d["totalKill"] = 60; d["coin"] = 10; });
        Assert.Equal("60/50", game.Text("Canvas/achievement/tsak/2/target_text"));
        Assert.False(game.Find("Canvas/achievement/tsak/2/mask").activeSelf);
        Assert.True(game.Find("Canvas/achievement/tsak/3/mask").activeSelf);
        Assert.True(game.Active("Canvas/gantan_task"));
        // The claim adds 300 to 10, marks isTask[2] and hides the button.
        game.Run("tap Canvas/achievement SetActive true", "tap Canvas/achievement/tsak/2 GetAcCoin");
        Assert.Equal(310, game.SaveInt("coin"));
        Assert.Equal("310", game.Text("Canvas/coin"));
        Assert.Equal("True", game.Save["isTask"][2].ToString());
        Assert.False(game.Active("Canvas/achievement/tsak/2/Button"));
        // After re-entering, the claimed button stays hidden and the task mark is off.
        game.Run("tap Cars ReturnHall", "tap Canvas EnterSceneTwo", "frames 5");
        Assert.False(game.Find("Canvas/achievement/tsak/2/Button").activeSelf);
        Assert.False(game.Active("Canvas/gantan_task"));
    }
}
