/*
 * Plays match fights as host trigger and collide commands between the player's car, enemies,
 * walls, buildings and the ground, then reads health, body mass, pooled effects under PoolNote and
 * HUD text. Enemies are children of EnemyNote, and pooled spawns are found by their clone names.
 * Crash sets both speeds before the check triggers meet so that the speed comparison decides who
 * takes damage. KillBoss ends with a frame so that the boss death is processed before the asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    static Transform FirstEnemy(Game game) => game.Find("EnemyNote").transform.GetChild(0);
    static string PathOf(Transform enemy) => "EnemyNote/" + enemy.name;
    /// <summary>
    /// Spawned effects and wrecks are parented under PoolNote as clones, so matching the "(Clone)"
    /// name finds them.
    /// </summary>
    static Transform[] Pooled(Game game, string name) => game.Find("PoolNote").transform.Cast<Transform>().Where(t => t.name == name + "(Clone)").ToArray();

    /// <summary>Sets both speeds, then the check triggers meet and the bodies touch.</summary>
    static void Crash(Game game, Transform enemy, float playerSpeed, float enemySpeed)
    {
        game.Get<Rigidbody>(game.Car).velocity = new Vector3(0, 0, playerSpeed);
        enemy.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -enemySpeed);
        game.Run("trigger enter " + game.Car + "/PlayerColCheck " + PathOf(enemy) + "/EnemyColCheck", "collide enter " + game.Car + " " + PathOf(enemy));
    }

    /// <summary>The player touches the scene's boss, then it hits a wall.</summary>
    static void KillBoss(Game game) => game.Run("collide enter " + game.Car + " boss", "collide exit " + game.Car + " boss", "collide enter Walls/Wall1 boss", "frames 1");

    [Fact]
    public void J18_TheFasterCarPushesAndTheSlowerTakesDamage()
    {
        using var game = Game.Match();
        Transform enemy = FirstEnemy(game);
        EnemyCar health = enemy.GetComponent<EnemyCar>();
        int hp = health.HP;
        Rigidbody body = enemy.GetComponent<Rigidbody>();
        string checks = game.Car + "/PlayerColCheck " + PathOf(enemy) + "/EnemyColCheck";
        // With the enemy still and the player at 20, entering the check triggers lowers the
        // enemy's mass to 50 so the faster car can push it.
        body.velocity = Vector3.zero;
        game.Get<Rigidbody>(game.Car).velocity = new Vector3(0, 0, 20);
        game.Run("trigger enter " + checks);
        Assert.Equal(50f, body.mass);
        // The velocity is cleared again, so a speed above 1 after the hit can only come from the
        // push.
        body.velocity = Vector3.zero;
        game.Run("collide enter " + game.Car + " " + PathOf(enemy));
        Assert.Equal(hp - 1, health.HP);
        Assert.True(body.velocity.magnitude > 1f);
        Assert.NotEmpty(Pooled(game, "ZhuangJiObj"));
        Assert.NotEmpty(Pooled(game, "huohuaEffect"));
        // On exit the mass goes back to 1000. After it is set to 400 by hand, an enter and exit
        // pair restores 400, so exit restores the mass saved at enter, not a constant.
        game.Run("trigger exit " + checks);
        Assert.Equal(1000f, body.mass);
        body.mass = 400;
        game.Run("trigger enter " + checks, "trigger exit " + checks);
        Assert.Equal(400f, body.mass);

        int playerHp = game.Get<CarUseControl>(game.Car).HP;
        // Player at 0 and enemy at 30: this time the player is the slower car, so it loses one HP
        // and the HUD slider follows it.
        Crash(game, enemy, 0, 30);
        Assert.Equal(playerHp - 1, game.Get<CarUseControl>(game.Car).HP);
        Assert.Equal(playerHp - 1, game.Get<Slider>("Canvas/PlayerInfoUI/hpSlider").value);
    }

    [Fact]
    public void J18_AnEnemyDiesOnceIntoAWreckAndScoresOnlyIfThePlayerTouchedItLast()
    {
        using var game = Game.Match();
        Transform enemy = FirstEnemy(game);
        // Touching and leaving the enemy makes the player its last contact; the second 99-point
        // hit must not make a second wreck.
        game.Run("collide enter " + game.Car + " " + PathOf(enemy), "collide exit " + game.Car + " " + PathOf(enemy));
        enemy.GetComponent<EnemyCar>().ReduceHp(99);
        enemy.GetComponent<EnemyCar>().ReduceHp(99);
        game.Run("frames 2");
        Assert.False(enemy);
        Transform wreck = Assert.Single(Pooled(game, enemy.name + "_Destroyed"));
        // The wreck shows exactly one weapon.
        Assert.Single(wreck.Find("weapons").Cast<Transform>(), w => w.gameObject.activeSelf);
        Assert.NotEmpty(Pooled(game, "Explosion_Large"));
        Assert.Equal(10, game.Find("EnemyNote").transform.childCount);
        // The kill counts because the player touched the enemy last.
        Assert.Equal("1", game.Kills);

        Transform other = FirstEnemy(game);
        // A second enemy that hits a wall with no player contact is destroyed, but the count stays
        // at 1.
        game.Run("collide enter Walls/Wall0 " + PathOf(other), "frames 1");
        Assert.False(other);
        Assert.Equal("1", game.Kills);
    }

    [Fact]
    public void J18_APinnedEnemyDiesOnAWallAndALaunchedOneOnLanding()
    {
        using var game = Game.Match();
        // Side buildings are spawned first; an enemy held still and pressed by the player dies
        // when a building collides with it.
        game.Run("tap CreateBarrier CreateBuildingsSide");
        Transform pinned = FirstEnemy(game);
        pinned.GetComponent<Rigidbody>().velocity = Vector3.zero;
        game.Run("collide enter " + game.Car + " " + PathOf(pinned), "collide stay " + game.Car + " " + PathOf(pinned), "collide enter BuildingsNote/buildingSide0(Clone) " + PathOf(pinned));
        Assert.False(pinned);
        Assert.Equal("1", game.Kills);

        Transform launched = FirstEnemy(game);
        // Leaving the ground, rising 10 and touching the ground again counts as a landing after a
        // launch, which kills it.
        game.Run("trigger exit " + PathOf(launched) + " Ground");
        launched.position += new Vector3(0, 10, 0);
        game.Run("frames 1", "trigger enter " + PathOf(launched) + " Ground", "frames 1");
        Assert.False(launched);
    }

    [Fact]
    public void J18_TheBossKillIsWorthTwentyMoreAndItsTask()
    {
        using var game = Game.Match();
        // The boss kill puts 21 on the HUD, twenty more than an ordinary kill.
        KillBoss(game);
        Assert.False(game.Find("boss"));
        Assert.Single(Pooled(game, "boss_Destroyed"));
        Assert.Equal("21", game.Kills);
        // The boss banner keeps moving right over the next frames.
        float x = game.Find("Canvas/KillBoss").transform.localPosition.x;
        game.Run("frames 10");
        Assert.True(game.Find("Canvas/KillBoss").transform.localPosition.x > x);
        // After one more kill the HUD shows 22, and exiting saves isKillBoss and 220 coins,
        // matching ten per counted kill.
        game.Kill();
        game.Run("tap Canvas/PlayerInfoUI ExitGame");
        Assert.Equal("True", game.Save["isKillBoss"].ToString());
        Assert.Equal(220, game.SaveInt("coin"));
    }

    [Fact]
    public void J18_EnemyBossCarDiesWhenLandingAfterALaunchAndScores()
    {
        using var game = Game.Match();
        KillBoss(game);
        // A fresh object named boss, with EnemyBossCar, is built after the scene's boss has died;
        // one frame lets it start before the touch and the launch.
        GameObject boss = new GameObject("boss");
        boss.AddComponent<Rigidbody>().mass = 5000;
        boss.AddComponent<BoxCollider>();
        EnemyBossCar health = boss.AddComponent<EnemyBossCar>();
        health.HP = 30;
        game.Run("frames 1", "collide enter " + game.Car + " boss", "trigger exit boss Ground");
        boss.transform.position = new Vector3(0, 10, 300);
        game.Run("frames 1", "trigger enter boss Ground", "frames 1");
        Assert.False(boss);
        // A second boss wreck is made, but this death adds only one kill: 21 plus 1 gives 22.
        Assert.Equal(2, Pooled(game, "boss_Destroyed").Length);
        Assert.Equal(12, game.Find("EnemyNote").transform.childCount);
        Assert.Equal("22", game.Kills);
    }

    [Fact]
    public void J18_ThePlayerDiesIntoAWreckAndTheSettlement()
    {
        // The save equips weapon 3 on car 0 before the garage reads it, so the player's wreck must
        // show that weapon alone.
        using var game = Game.Match(d => d["sureWeaponId"]["0"] = 3);
        string car = game.Car;
        game.Get<CarUseControl>(car).HP = 1;
        Crash(game, FirstEnemy(game), 0, 30);
        Assert.False(game.Active(car));
        Transform wreck = Assert.Single(Pooled(game, "car0_Destroyed"));
        Assert.True(wreck.Find("weapons/weapon3").gameObject.activeSelf);
        Assert.Single(wreck.Find("weapons").Cast<Transform>(), w => w.gameObject.activeSelf);
        Assert.True(game.Active("Canvas/PlayerInfoUI/settlement"));
        // The settlement panel opens on death and shows no kills.
        Assert.Equal("0", game.Text("Canvas/PlayerInfoUI/settlement/jieSuan/js_killCount"));
    }

    [Fact]
    public void J18_AFastHitOnAWallKillsThePlayerAndCrossingTheWallPutsItBack()
    {
        using var game = Game.Match();
        string car = game.Car;
        Transform t = game.Find(car).transform;
        // Far outside, a wall collision puts the car back at the origin height 0.5.
        t.position = new Vector3(100, 0.5f, 100);
        game.Run("collide enter Walls/Wall0 " + car);
        Assert.Equal(new Vector3(0, 0.5f, 0), t.position);
        game.Get<Rigidbody>(car).velocity = new Vector3(0, 0, 50);
        // At 50 forward, entering and then hitting the wall kills the player and opens the
        // settlement.
        game.Run("trigger enter " + car + " Walls/Wall0", "collide enter " + car + " Walls/Wall0");
        Assert.False(game.Active(car));
        Assert.True(game.Active("Canvas/PlayerInfoUI/settlement"));
    }
}
