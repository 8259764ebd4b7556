/*
 * Drives the player's car through the joystick, throttle and brake buttons and checks steering,
 * top speed, boost energy, camera effects, audio and skid trails. The AI tests place the first
 * enemy and the boss beside the player, facing 60 degrees away, and check that they turn to face
 * it, chase a new target after the old one is destroyed, brake and steer at a barrier, and reverse
 * when stuck.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DrivingTests
{
    [Fact]
    public void J16_TheJoystickThrottleAndBrakeDriveTheCar()
    {
        using var game = Game.Match();
        string car = game.Car;
        CarController controller = game.Get<CarController>(car);
        WheelCollider front = game.Get<WheelCollider>(car + "/WheelColliders/wheel0"), rear = game.Get<WheelCollider>(car + "/WheelColliders/wheel2");
        Camera cam = Camera.main;

        // Dragging 70 px right of the press gives full right input 1, and one frame later the
        // front wheel steers 25 degrees.
        game.Run("down Canvas/HandleController 300 300", "drag Canvas/HandleController 370 300");
        Assert.True(game.Active("Canvas/HandleController/bg"));
        Assert.Equal(1f, HandleController.instance.horizontal, 3);
        game.Run("frames 1");
        Assert.Equal(25f, front.steerAngle, 3);

        // Holding YouMen for ten frames raises the top speed to 225, drains the boost energy,
        // widens the view beyond 50, turns on the blur and plays the boost sound.
        game.Run("down Canvas/YouMen", "frames 10");
        Assert.Equal(225f, controller.m_Topspeed, 3);
        Assert.Equal(225.0, game.Get<Slider>("Canvas/PlayerInfoUI/speedSlider").value, 0);
        Assert.True(game.Get<Image>("Canvas/YouMen/energy").fillAmount < 1f);
        Assert.True(cam.fieldOfView > 50f);
        Assert.True(cam.GetComponent<RadiaLblur>().lerpFactor > 0f);
        Assert.True(game.Get<AudioSource>(car + "/DanQiAudio").isPlaying);

        // After release, 150 frames refill the energy to 1 and bring the top speed below 160.
        game.Run("up Canvas/YouMen", "frames 150");
        Assert.Equal(1f, game.Get<Image>("Canvas/YouMen/energy").fillAmount, 1);
        Assert.True(controller.m_Topspeed < 160f);
        Assert.False(game.Get<AudioSource>(car + "/DanQiAudio").isPlaying);

        float yaw = game.Find(car).transform.eulerAngles.y;
        float speed = controller.CurrentSpeed;
        // While the brake is held with the joystick still right, the rear wheels lock, the skid
        // trail colours switch, the car turns, slows, and the engine plays Skid.
        game.Run("down Canvas/ShaChe", "frames 10");
        Assert.True(rear.brakeTorque > 1e30f);
        Assert.Same(controller.skidTrailColor, game.Get<TrailRenderer>(car + "/WheelColliders/wheel2/SkidTrail").colorGradient);
        Assert.NotEqual(yaw, game.Find(car).transform.eulerAngles.y);
        Assert.True(controller.CurrentSpeed < speed);
        Assert.Equal("Skid", game.Get<AudioSource>(car + "/EngineAudio").clip.name);
        // Letting go of the brake and the joystick resets torque, trail colours and input, and
        // hides the joystick background.
        game.Run("up Canvas/ShaChe", "enddrag Canvas/HandleController");
        Assert.Equal(0f, rear.brakeTorque);
        Assert.Same(controller.trailColor, game.Get<TrailRenderer>(car + "/WheelColliders/wheel2/SkidTrail").colorGradient);
        Assert.Equal(0f, HandleController.instance.horizontal);
        Assert.False(game.Active("Canvas/HandleController/bg"));
    }

    [Fact]
    public void J16_FlamesScaleWithSpeedAndTheOtherJoystickReportsItsAxes()
    {
        using var game = Game.Match();
        // 40 / 3.6 m/s is 40 km/h, which gives flames of size 0.5.
        game.Get<Rigidbody>(game.Car).velocity = new Vector3(0, 0, 40 / 3.6f);
        game.Run("frames 1");
        Assert.Equal(0.5f, game.Get<ParticleSystem>(game.Car + "/trailFire/trailFire0").main.startSize.constant, 2);
        // Dragging HandleTest to this point gives vertical -1, and ending the drag returns it to
        // 0.
        game.Run("drag Canvas/HandleTest 1600 200", "frames 1");
        Assert.Equal(-1f, game.Get<HandleTest>("Canvas/HandleTest").vertical, 3);
        game.Run("enddrag Canvas/HandleTest", "frames 1");
        Assert.Equal(0f, game.Get<HandleTest>("Canvas/HandleTest").vertical, 3);
    }

    /// <summary>Moves every enemy but the first far away, and puts the first 30 m beside the player, 60° off.</summary>
    static Transform Beside(Game game, Transform driver)
    {
        // Every other enemy is moved far away so it cannot become a target.
        foreach (Transform other in game.Find("EnemyNote").transform) if (other != driver) other.position = new Vector3(400, 0.5f, -400);
        Vector3 player = game.Find(game.Car).transform.position;
        driver.position = player + new Vector3(30, 0, 0);
        // The direction to the player, turned 60 degrees about Y, so the enemy starts 60 degrees
        // off the player.
        driver.rotation = Quaternion.LookRotation(Quaternion.Euler(0, 60, 0) * (player - driver.position));
        return driver;
    }

    /// <summary>
    /// 0 when t faces the player straight on.
    /// </summary>
    static float AngleToPlayer(Game game, Transform t) => Vector3.Angle(t.forward, game.Find(game.Car).transform.position - t.position);

    [Fact]
    public void J17_EnemiesAndTheBossTurnTowardsThePlayer()
    {
        using var game = Game.Match();
        Transform enemy = Beside(game, game.Find("EnemyNote").transform.GetChild(0));
        Transform boss = game.Find("boss").transform;
        boss.position = game.Find(game.Car).transform.position + new Vector3(-30, 0, 0);
        // The boss mirrors the enemy on the other side, turned -60 degrees.
        boss.rotation = Quaternion.LookRotation(Quaternion.Euler(0, -60, 0) * (game.Find(game.Car).transform.position - boss.position));
        game.Run("frames 100");
        Assert.True(AngleToPlayer(game, enemy) < 5f, "enemy " + AngleToPlayer(game, enemy));
        Assert.True(AngleToPlayer(game, boss) < 5f, "boss " + AngleToPlayer(game, boss));
    }

    [Fact]
    public void J17_AnEnemyWhoseTargetIsDestroyedChasesTheNextOne()
    {
        using var game = Game.Match();
        Transform enemy = Beside(game, game.Find("EnemyNote").transform.GetChild(0));
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        // The private EnemyAIWay field is set to 0 through reflection before the chase.
        typeof(EnemyAI).GetField("EnemyAIWay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ai, 0);
        Transform nearer = game.Find("EnemyNote").transform.GetChild(1);
        // Another enemy 15 m straight ahead becomes the target; once it is destroyed, the AI must
        // turn back to the player.
        nearer.position = enemy.position + enemy.forward * 15;
        game.Until(() => ai.target == nearer.GetComponent<Collider>());
        Object.Destroy(nearer.gameObject);
        game.Run("frames 150");
        Assert.True(AngleToPlayer(game, enemy) < 5f, "enemy " + AngleToPlayer(game, enemy));
    }

    [Fact]
    public void J17_ABarrierAheadMakesAnEnemyBackAndSwerve()
    {
        using var game = Game.Match();
        Transform enemy = Beside(game, game.Find("EnemyNote").transform.GetChild(0));
        // Identity faces +Z: the barrier is 8 m ahead and the player 40 m ahead beyond it. Speed
        // 20 is set again each frame for up to 40 frames, until the enemy brakes.
        enemy.rotation = Quaternion.identity;
        game.Find("BarrierNote").transform.GetChild(0).position = enemy.position + new Vector3(0, 0, 8);
        game.Find(game.Car).transform.position = enemy.position + new Vector3(0, 0, 40);
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        for (int i = 0; i < 40 && ai.BrakeInput == 0; i++)
        {
            enemy.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
            game.Run("frames 1");
        }
        Assert.Equal(1f, ai.BrakeInput);
        Assert.NotEqual(0f, ai.CurrentSteerAngle);
    }

    [Fact]
    public void J17_AStuckEnemyBacksOut()
    {
        using var game = Game.Match();
        Transform enemy = game.Find("EnemyNote").transform.GetChild(0);
        Rigidbody body = enemy.GetComponent<Rigidbody>();
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        bool backed = false;
        // Holding the enemy at zero speed for up to 80 frames must make it brake, that is, back
        // out.
        for (int i = 0; i < 80 && !backed; i++)
        {
            body.velocity = Vector3.zero;
            game.Run("frames 1");
            backed = ai.BrakeInput > 0;
        }
        Assert.True(backed);
    }
}
