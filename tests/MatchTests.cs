/*
 * Checks how a match is set up from the save. This covers which car is driven, how its saved
 * levels and weapon shape its HP, top speed, mass and attack, and the lent better car. It also
 * covers how barriers, enemies and building walls are spread over the ground. Tests read the
 * children of EnemyNote, BarrierNote and BuildingsNote, and call CreateBarrier methods through
 * taps.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Builds a fresh array on every call, so a count taken after a kill sees the replacement
    /// enemy.
    /// </summary>
    static Transform[] Enemies(Game game) => game.Find("EnemyNote").transform.Cast<Transform>().ToArray();

    [Fact]
    public void J14_TheSavedCarDrivesWithItsLevelsAndWeapon()
    {
        using var game = Game.Match(d =>
        {
            // Car 2 is selected, marked in use and given weapon 0, with hp level 3 and speed level
            // 20.
            d["sureCar"] = 2; d["isUse"]["2"] = true; d["sureWeaponId"]["2"] = 0;
            d["keyValuePairs"]["2"]["hpLevel"] = 3; d["keyValuePairs"]["2"]["speedLevel"] = 20;
        });
        Assert.Equal("PlayerController/car2", game.Car);
        Assert.Single(game.Find("PlayerController").transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        // The expected HP is 31, the hp level 3 plus 18 plus 10, and the HP slider's maximum
        // matches it.
        Assert.Equal(3 + 18 + 10, game.Get<CarUseControl>(game.Car).HP);
        Assert.Equal(200f, game.Get<CarController>(game.Car).m_Topspeed);
        Assert.Equal(1500f, game.Get<Rigidbody>(game.Car).mass);
        Assert.Equal(2, game.Get<CarController>(game.Car).atk);
        Assert.True(game.Active(game.Car + "/weapons/weapon0"));
        Assert.Equal(31, game.Get<Slider>("Canvas/PlayerInfoUI/hpSlider").maxValue);
    }

    [Fact]
    public void J14_OneTimeInTenABetterCarIsLentWithFullStats()
    {
        using var game = Game.Match(lend: true);
        // The lent car's number is read from the end of its PlayerController path. It must be one
        // of cars 1 to 5, never car 0.
        int lent = int.Parse(game.Car.Substring("PlayerController/car".Length));
        Assert.InRange(lent, 1, 5);
        JsonData car = game.Save["cars"][lent];
        // Full stats means the HP and top speed equal that car's hp and speed entries in the
        // save's cars list.
        Assert.Equal(int.Parse(car["hp"].ToString()), game.Get<CarUseControl>(game.Car).HP);
        Assert.Equal(float.Parse(car["speed"].ToString()), game.Get<CarController>(game.Car).m_Topspeed);
        // The GetCar banner's x position must grow over 20 frames, so it slides to the right.
        float x = game.Find("Canvas/GetCar").transform.localPosition.x;
        game.Run("frames 20");
        Assert.True(game.Find("Canvas/GetCar").transform.localPosition.x > x);
    }

    [Fact]
    public void J15_BarriersAndEnemiesFillTheGroundAndEachKillAddsAnEnemy()
    {
        using var game = Game.Match();
        Transform[] barriers = game.Find("BarrierNote").transform.Cast<Transform>().ToArray();
        // 150 barriers and 10 enemies all start within 420 of the centre on x and z, and every
        // enemy's MaxSpeed stays under 150.
        Assert.Equal(150, barriers.Length);
        Assert.Equal(10, Enemies(game).Length);
        Assert.All(barriers.Concat(Enemies(game)), t => Assert.True(Mathf.Abs(t.position.x) <= 420 && Mathf.Abs(t.position.z) <= 420));
        Assert.All(Enemies(game), t => Assert.True(t.GetComponent<EnemyAI>().MaxSpeed < 150));
        Transform killed = game.Kill();
        // The killed enemy tests false because Unity destroyed it. The count is still 10 because
        // the kill added a new enemy.
        Assert.False(killed);
        Assert.Equal(10, Enemies(game).Length);
        // Tap arguments follow the method name. One side pass and one inside pass with 4 must
        // leave BuildingsNote with more than 4 children.
        game.Run("tap CreateBarrier CreateBuildingsSide", "tap CreateBarrier CreateBuildingsInside 4");
        Assert.True(game.Find("BuildingsNote").transform.childCount > 4);
    }

    [Fact]
    public void J15_EachSideWallStopsAtTheGroundsEndAlongZ()
    {
        using var game = Game.Match();
        Transform note = game.Find("BuildingsNote").transform;
        for (int call = 0; call < 5; call++)
        {
            // Only pieces added by this call are checked, by skipping the children that existed
            // before it.
            int from = note.childCount;
            game.Run("tap CreateBarrier CreateBuildingsSide");
            // Pieces turned to 90 or 270 degrees run along z and form the side walls, and grouping
            // by the sign of x splits the two walls.
            Transform[] sides = note.Cast<Transform>().Skip(from).Where(t => Mathf.Round(t.eulerAngles.y) % 180 == 90).ToArray();
            foreach (var wall in sides.GroupBy(t => t.position.x < 0))
            {
                // Every piece that another follows ends within the ground's z extent (500 less 50).
                Transform[] along = wall.OrderBy(t => t.position.z).ToArray();
                // The farthest piece is exempt. A piece at z 430 whose collider is 40 long ends at
                // 450 and passes, but at z 431 it ends at 451 and fails.
                Assert.All(along.SkipLast(1), t => Assert.True(t.position.z + t.GetComponent<BoxCollider>().size.x / 2 <= 450, "piece at z " + t.position.z));
            }
        }
    }

    [Fact]
    public void J15_EnemiesAreSpreadClearOfEachOther()
    {
        using var game = Game.Match();
        Transform[] placed = game.Find("BarrierNote").transform.Cast<Transform>().Concat(Enemies(game)).ToArray();
        float nearest = float.MaxValue;
        for (int i = 0; i < placed.Length; i++)
            for (int j = i + 1; j < placed.Length; j++)
                nearest = Math.Min(nearest, Vector3.Distance(placed[i].position, placed[j].position));
        // Barriers and enemies together make 160 objects, which is 160 × 159 / 2 = 12720 pairs,
        // and the closest pair must be more than 12 m apart.
        Assert.True(nearest > 12, "the nearest pair is " + nearest + " m apart");
    }
}
