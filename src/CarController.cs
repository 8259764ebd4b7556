/*
 * Drives a WheelCollider car from per-step inputs and adds arcade effects on top: a boost that
 * raises the top speed, a handbrake drift that yaws the body, speed-scaled exhaust particles,
 * camera zoom and radial blur, and slow motion after a kill. Move is the per-step entry point. It
 * syncs wheel meshes, runs the boost, clamps inputs and steers wheels 0 and 1, then applies
 * steering help, drive and braking, the speed cap, handbrake, particles, downforce, traction
 * control, revs and gear. SteerHelper recomputes isController as true only when all four wheels
 * touch ground, and earlier steps in the same call read the previous step's value. AddOil raises
 * and restores m_Topspeed, which CapSpeed and the gear and rev maths read.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;

internal enum CarDriveType
{
    FrontWheelDrive,
    RearWheelDrive,
    FourWheelDrive
}

internal enum SpeedType
{
    MPH,
    KPH
}

public class CarController : MonoBehaviour {

    /// <summary>
    /// Selects which wheel pairs ApplyDrive powers and TractionControl watches; indices 0 and 1 are
    /// front, 2 and 3 rear.
    /// </summary>
    [SerializeField] private CarDriveType m_CarDriveType = CarDriveType.FourWheelDrive;
    /// <summary>
    /// Four entries are indexed throughout; 0 and 1 steer, 2 and 3 take the handbrake, and 2 and 3
    /// must each have a TrailRenderer child for Start to find.
    /// </summary>
    [SerializeField] private WheelCollider[] m_WheelColliders = new WheelCollider[4];
    /// <summary>
    /// Mesh i is moved to the pose of collider i on every Move, so both arrays must list wheels in
    /// the same order.
    /// </summary>
    [SerializeField] private GameObject[] m_WheelMeshes = new GameObject[4];
    /// <summary>
    /// Start writes this straight into the rigidbody's centerOfMass, so it acts as a local position
    /// rather than an offset added to the computed centre.
    /// </summary>
    [SerializeField] private Vector3 m_CentreOfMassOffset;
    [SerializeField] private float m_MaximumSteerAngle;
    [Range(0, 1)] [SerializeField] public float m_SteerHelper; // 0 is raw physics , 1 the car will grip in the direction it is facing
    [Range(0, 1)] [SerializeField] private float m_TractionControl; // 0 is no traction control, 1 is full interference
    [SerializeField] public float m_Downforce = 100;
    /// <summary>
    /// Top speed in the unit chosen by m_SpeedType; boosting replaces it with originalSpeed times
    /// 1.5 and releasing eases it back.
    /// </summary>
    [SerializeField] public float m_Topspeed = 200;
    /// <summary>
    /// Combined drive torque; ApplyDrive splits the current traction-limited value over the four or
    /// two driven wheels.
    /// </summary>
    [SerializeField] private float m_FullTorqueOverAllWheels;
    [SerializeField] private float m_ReverseTorque;
    /// <summary>
    /// Start overwrites this with float.MaxValue, so any positive handbrake input gives the rear
    /// wheels an enormous brake torque.
    /// </summary>
    [SerializeField] private float m_MaxHandbrakeTorque;
    /// <summary>
    /// Each gear spans an equal 1/NoOfGears share of the speed-to-top-speed ratio, a fifth with the
    /// value here.
    /// </summary>
    [SerializeField] private static int NoOfGears = 5;
    /// <summary>
    /// Sets where the rev bands meet; at 1 every gear's rev range ends at 1.
    /// </summary>
    [SerializeField] private float m_RevRangeBoundary = 1f;
    [SerializeField] private SpeedType m_SpeedType;
    /// <summary>
    /// Forward slip at or above this makes AdjustTorque cut torque.
    /// </summary>
    [SerializeField] private float m_SlipLimit;
    /// <summary>
    /// Footbrake torque per wheel at full input, used only while the car moves forward.
    /// </summary>
    [SerializeField] private float m_BrakeTorque;

    private Quaternion[] m_WheelMeshLocalRotations;
    private Vector3 m_Prevpos, m_Pos;
    private float m_SteerAngle;
    private int m_GearNum;
    private float m_GearFactor;
    /// <summary>
    /// Yaw from the last grounded step, compared by SteerHelper to see how far the body turned.
    /// </summary>
    private float m_OldRotation;
    /// <summary>
    /// Torque after traction control; it starts at full torque minus the traction fraction and is
    /// nudged up or down once per driven wheel each step.
    /// </summary>
    private float m_CurrentTorque;
    private Rigidbody m_Rigidbody;
    private const float k_ReversingThreshold = 0.01f;

    public bool Skidding { get; private set; }
    public float BrakeInput { get; private set; }
    public float CurrentSteerAngle{ get { return m_SteerAngle; }}
    /// <summary>
    /// Always km/h (metres per second times 3.6), whatever m_SpeedType says; 50 m/s reads as 180.
    /// </summary>
    public float CurrentSpeed{ get { return m_Rigidbody ? m_Rigidbody.velocity.magnitude*3.6f : 0f; }}
    public float MaxSpeed{get { return m_Topspeed; }}
    public float Revs { get; private set; }
    public float AccelInput { get; private set; }
    /// <summary>
    /// True only while all four wheels report ground contact, as recomputed in SteerHelper; it
    /// gates boosting, skid audio, skid trails and the downforce factor.
    /// </summary>
    public bool isController = true;
    private bool isSkidAudio = false;
    /// <summary>
    /// True while the boost sound is free to start; cleared when it plays and set again on release.
    /// </summary>
    private bool isDanQiAudio = true;    
    /// <summary>
    /// Set whenever isController flips, so the next CreatSkid call shows or hides the rear skid
    /// trails once.
    /// </summary>
    private bool isCreateSkid = true;
    [Header("TrailFireParticle")]
    public Material carLight;
    /// <summary>
    /// Adds to the downforce multiplier while any wheel is off the ground.
    /// </summary>
    public int defense = 8;
    private Color originalColor = new Color(58f / 255f, 0f, 0f, 1f);
    /// <summary>
    /// Marks that the handbrake was held, so HandBrakeCtl runs its release cleanup once.
    /// </summary>
    private bool isHandBack=false;
    /// <summary>
    /// Multiplier on originalSpeed while boosting: a top speed of 200 becomes 300.
    /// </summary>
    private float reduceSpeedRate = 1.5f;
    /// <summary>
    /// Rate factor for easing top speed, field of view and camera pitch back after the boost is
    /// released.
    /// </summary>
    private float timerCamera = 1.5f;
    private float huoHuaDuration = 0;
    public Gradient trailColor;
    public Gradient skidTrailColor;
    /// <summary>
    /// Parent for spawned pooled objects, found by the PoolNote tag and passed to ToolCtl.
    /// </summary>
    private Transform poolNote;
    /// <summary>
    /// Colour the boost particles fade toward when not boosting or when airborne.
    /// </summary>
    public Color minColor;
    public Transform trailFire;
    public Transform addOilFire;
    public ParticleSystem[] particle;
    public ParticleSystem[] addOilParticles;
    private float[] m_OriginalStartSize; // 记录原始star size
    private float[] m_OriginalLifetime; // 记录original life time
    private Color[] m_OriginalStartColor; // 记录original start color
    public bool isFullZoom = true;
    private Camera m_camera;
    private bool isZoomOutCamera = false;
    [Header("RadiaLbulrEffect")]
    private RadiaLblur radiaLblur;
    private bool isLbure = false;
    public float colliderSpeed;
    /// <summary>
    /// Set when a rammed enemy's HP is at or below zero; Move uses it to trigger slow motion for a
    /// short window.
    /// </summary>
    private bool isStop = false;
    /// <summary>
    /// Adds up deltaTime while isStop is set; past 0.1 it clears isStop.
    /// </summary>
    private float timeScale = 0;
    [Header("CanControllerProperty")]
    public float aSpeedPerSconde;//在多少速度下行驶
    public AudioSource source2;//发动机音源
    public AudioSource sourceDanQi;//氮气段的音源
    private Transform skid2;
    private Transform skid3;
    /// <summary>
    /// Armed by entering a Wall trigger at 150 km/h or more and disarmed on leaving it.
    /// </summary>
    private bool isAttackWall = false;
    private CarUseControl useControl;
    public int atk;//玩家当前的攻击力
    /// <summary>
    /// Snapshot of m_Topspeed from the end of Start; the boost scales it and the release restores
    /// toward it.
    /// </summary>
    private float originalSpeed;
    private float timerr;

    // Use this for initialization
    private void Start()
    {
        // Caches references and records baselines; the particle baselines must be captured here
        // before TrailFire scales them.
        useControl = transform.GetComponent<CarUseControl>();
        poolNote = GameObject.FindGameObjectWithTag("PoolNote").transform;
        skid2 = m_WheelColliders[2].GetComponentInChildren<TrailRenderer>().transform;
        skid3= m_WheelColliders[3].GetComponentInChildren<TrailRenderer>().transform;
        // Both particle arrays are rebuilt from the children of trailFire and addOilFire,
        // replacing inspector values; every child needs a ParticleSystem.
        particle = new ParticleSystem[trailFire.childCount];
        addOilParticles= new ParticleSystem[addOilFire.childCount];
        for (int i = 0; i < trailFire.childCount; i++)
        {
            if (trailFire.childCount != 0)
            {
                particle[i] = trailFire.GetChild(i).GetComponent<ParticleSystem>();
            }
        }
        for (int i = 0; i < addOilFire.childCount; i++)
        {
            if (addOilFire.childCount != 0)
            {
                addOilParticles[i] = addOilFire.GetChild(i).GetComponent<ParticleSystem>();
            }
        }
        m_camera = Camera.main;
        radiaLblur = m_camera.GetComponent<RadiaLblur>();
        m_WheelMeshLocalRotations = new Quaternion[4];
        for (int i = 0; i < 4; i++)
        {
            m_WheelMeshLocalRotations[i] = m_WheelMeshes[i].transform.localRotation;
        }
        m_WheelColliders[0].attachedRigidbody.centerOfMass = m_CentreOfMassOffset;

        m_MaxHandbrakeTorque = float.MaxValue;

        m_Rigidbody = GetComponent<Rigidbody>();
        // Example: full torque 2000 with traction control 0.5 starts at 1000, and AdjustTorque
        // climbs back toward 2000 while wheels grip.
        m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl*m_FullTorqueOverAllWheels);

        m_OriginalStartSize = new float[particle.Length];
        m_OriginalLifetime = new float[particle.Length];
        m_OriginalStartColor = new Color[particle.Length];

        for (int i = 0; i < particle.Length; i++)
        {
            // Reads each curve's constant value, so these baselines suit particles set to a
            // constant size and lifetime.
            m_OriginalStartSize[i] = particle[i].main.startSize.constant;
            m_OriginalLifetime[i] = particle[i].main.startLifetime.constant;
            // The colour baseline is white rather than each particle's own colour, so TrailFire
            // scales white toward black.
            m_OriginalStartColor[i] = Color.white;
        }
        originalSpeed = m_Topspeed;
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Hands the hit to ToolCtl first and then reads the enemy's HP, which needs an EnemyCar
        // component; a kill through this contact sets isStop.
        if (collision.transform.CompareTag("Enemy"))
        {
            MonoSingleton<ToolCtl>.Instance.CarEachCollisionEnter(collision, collision.rigidbody, m_Rigidbody,poolNote);
            if (collision.transform.GetComponent<EnemyCar>().HP <= 0)
            {
                isStop = true;
            }
        }
        // Walls hurt only while isAttackWall is set, and each hit costs 99 HP.
        if (collision.transform.CompareTag("Wall")&&isAttackWall)
        {
            useControl.ReduceHp(99);
        }
    }
    private void OnCollisionStay(Collision collision)
    {
        // Ongoing enemy contact is forwarded only above 11 km/h.
        if (CurrentSpeed > 11f)
        {
            if (collision.transform.CompareTag("Enemy"))
            {
                MonoSingleton<ToolCtl>.Instance.CarEachColliderStay(collision, poolNote);
            }
        }
    }
    private void OnTriggerEnter(Collider other) {
        if(other.CompareTag("EnemyColCheck"))
        {
            // The EnemyColCheck trigger sits under the enemy car, so its parent carries the
            // rigidbody passed on.
            Rigidbody enemyRig = other.transform.parent.GetComponent<Rigidbody>();
            MonoSingleton<ToolCtl>.Instance.CarEachTriggerEnter(other, m_Rigidbody, enemyRig);
        }
        // Speed is tested only at the moment of entry; a slower entry leaves walls harmless until
        // the next entry.
        if (other.CompareTag("Wall")&&CurrentSpeed>=150f && !isAttackWall)
        {
            isAttackWall = true;
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("EnemyColCheck"))
        {
            Rigidbody enemyRig = other.transform.parent.GetComponent<Rigidbody>();
            MonoSingleton<ToolCtl>.Instance.CarEachTriggerExit(other, m_Rigidbody, enemyRig);
        }
        // Leaving any Wall trigger disarms, whichever wall armed it.
        if (other.CompareTag("Wall")&&isAttackWall)
        {
            isAttackWall =false;
        }
    }
    private void SkidAudio()
    {
        // The skid clip replaces whatever clip source2 holds and starts once; HandBrakeCtl clears
        // the flag and the clip on release.
        if (!isSkidAudio)
        {
            isSkidAudio = true;
            source2.clip = AudioManager.Instance.GetAudioClip("Skid");
            source2.Play();
        }
    }
    private void Skid(int angle,float smooth)
    {
        // Eases yaw toward angle degrees past the current value by deltaTime*smooth; at a 0.02 s
        // step with smooth 10, each call turns a fifth of 20, so 4 degrees. The target moves with
        // the car, so it keeps turning while called.
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + angle, transform.eulerAngles.z), Time.deltaTime * smooth);
        SetRadiaLblur(1, 0.2f);
        SkidAudio();

    }
    private void SetRadiaLblur(float lerpFactor,float timer)
    {
        // Starts a DOTween tween of lerpFactor to the target over timer seconds; each call begins
        // a new tween from the current value.
        DOTween.To(() => radiaLblur.lerpFactor, _x => radiaLblur.lerpFactor = _x, lerpFactor, timer);
    }
    private void TrailFire()
    {
        float speedRate;
        // Strength rises linearly to full at 80 km/h: at 40 km/h speedRate is 0.5, halving
        // lifetime and size and scaling the white colour, alpha included, by half.
        if(CurrentSpeed > 80)
        {
            speedRate = 1;
        }
        else
        {
            speedRate = CurrentSpeed/80;
        }
        for (int i = 0; i < particle.Length; i++)
        {
            ParticleSystem.MainModule main = particle[i].main;
            main.startLifetime = m_OriginalLifetime[i] * speedRate;
            main.startSize = m_OriginalStartSize[i] * speedRate;
            main.startColor = m_OriginalStartColor[i] * speedRate;
        }
    }
    /// <summary>
    /// The first boost sets it and nothing clears it, so the 200 m/s launch happens once for this
    /// component.
    /// </summary>
    private bool isFirst=false;
    
    /// <summary>
    /// Boost handling, called by Move before inputs are clamped, so accel can be negative here.
    /// Boosting needs isPress set, isLoosen clear, handbrake under 0.1 and YouMen.instance.capacity
    /// above zero.
    /// </summary>
    private void AddOil(float handbrake,bool isPress,bool isLoosen,float accel)
    {
        if (isPress && !isLoosen && handbrake < 0.1f && YouMen.instance.capacity>0)
        {
            if (!isFirst)
            {
                // Sets velocity to 200 m/s forward; CapSpeed later in the same Move cuts it to the
                // current top speed.
                transform.GetComponent<Rigidbody>().velocity = transform.forward * 200;
                isFirst = true;
            }
            if (isController)
            {
                // Raising the cap lets the boost exceed normal top speed, and it happens only
                // while grounded.
                m_Topspeed = originalSpeed * reduceSpeedRate;
                SetRadiaLblur(1, 0.2f);
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    ParticleSystem.MainModule main = addOilParticles[i].main;
                    // Each step moves the colour halfway toward white, so it settles within a few
                    // frames.
                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, Color.white, 0.5f);
                }
                // Below 90, field of view eases toward 85 and camera pitch toward 10 degrees; the
                // boost sound starts once per press.
                if (m_camera.fieldOfView < 90)
                {
                    m_camera.fieldOfView = Mathf.Lerp(m_camera.fieldOfView, 85, Time.deltaTime);
                    m_camera.transform.eulerAngles = new Vector3(Mathf.Lerp(m_camera.transform.eulerAngles.x, 10, Time.deltaTime), m_camera.transform.eulerAngles.y, m_camera.transform.eulerAngles.z);
                    isZoomOutCamera = true;
                    if (isDanQiAudio)
                    {
                        isDanQiAudio = false;
                        sourceDanQi.Play();
                    }
                }
                else
                {
                    isFullZoom = false;
                    isZoomOutCamera = false;
                }
            }
            else
            {
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    ParticleSystem.MainModule main = addOilParticles[i].main;
                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);
                }
                isZoomOutCamera = false;
            }
            if (isController)
            {
                // Adds aSpeedPerSconde/2 per second forward, or backward scaled by accel when the
                // stick is pulled back: with aSpeedPerSconde 40 and a 0.02 s step that is +0.4 m/s
                // per step, or -0.2 m/s at accel -0.5.
                m_Rigidbody.velocity += (accel<0?accel:1) * Time.deltaTime * aSpeedPerSconde / 2 * transform.forward;
            }
        }
        else if (!isPress && isLoosen||handbrake>0.1f)
        {
            // Reached on release or with the handbrake above 0.1, since && binds tighter than ||;
            // the particles fade toward minColor.
            isFullZoom = true;
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    ParticleSystem.MainModule main = addOilParticles[i].main;
                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);
                }
                isZoomOutCamera = false;
        }
        // On release top speed eases back at deltaTime*1.5 per step, and the camera returns toward
        // a field of view of 50 and a pitch of 15 degrees.
        if (!isPress && isLoosen)
        {
            m_Topspeed = Mathf.Lerp(m_Topspeed, originalSpeed, Time.deltaTime * timerCamera);
            SetRadiaLblur(0, 0.7f);
            if (m_camera.fieldOfView > 50f)
            {
                m_camera.fieldOfView = Mathf.Lerp(m_camera.fieldOfView, 50, Time.deltaTime* timerCamera);
                m_camera.transform.eulerAngles = new Vector3(Mathf.Lerp(m_camera.transform.eulerAngles.x, 15, Time.deltaTime * timerCamera), m_camera.transform.eulerAngles.y, m_camera.transform.eulerAngles.z);
            }
            if (!isDanQiAudio)
            {
                isDanQiAudio = true;
                sourceDanQi.Stop();
            }
        }
        // When capacity is used up, top speed is restored at twice that rate, even while the
        // button is still held.
        if (YouMen.instance.capacity <= 0.1f)
        {
            m_Topspeed = Mathf.Lerp(m_Topspeed, originalSpeed, Time.deltaTime*3);
            SetRadiaLblur(0, 0.7f);
            if (m_camera.fieldOfView > 50f)
            {
                m_camera.fieldOfView = Mathf.Lerp(m_camera.fieldOfView, 50, Time.deltaTime * timerCamera);
                m_camera.transform.eulerAngles = new Vector3(Mathf.Lerp(m_camera.transform.eulerAngles.x, 15, Time.deltaTime * timerCamera), m_camera.transform.eulerAngles.y, m_camera.transform.eulerAngles.z);
            }
        }
    }

    private void GearChanging()
    {
        // Fraction of top speed: with top speed 200 and 90 km/h, f is 0.45.
        float f = Mathf.Abs(CurrentSpeed / MaxSpeed);
        float upgearlimit = (1 / (float)NoOfGears) * (m_GearNum + 1);
        float downgearlimit = (1 / (float)NoOfGears) * m_GearNum;

        // Shifts at most one gear per call. In gear 1 (band 0.2 to 0.4), f 0.45 moves up to gear
        // 2, and a big drop in speed takes several steps to shift down.
        if (m_GearNum > 0 && f < downgearlimit)
        {
            m_GearNum--;
        }

        if (f > upgearlimit && (m_GearNum < (NoOfGears - 1)))
        {
            m_GearNum++;
        }
    }


    // simple function to add a curved bias towards 1 for a value in the 0-1 range 简单功能，添加一个曲率偏向1-1 范围内的值
    private static float CurveFactor(float factor)
    {
        // Example: 0.5 becomes 0.75, while 0 and 1 map to themselves.
        return 1 - (1 - factor)*(1 - factor);
    }


    // unclamped version of Lerp, to allow value to exceed the from-to range 到允许值超过范围的 Lerp 的未钳位版本
    private static float ULerp(float from, float to, float value)
    {
        // Example: from 0 to 1 with value 1.5 gives 1.5.
        return (1.0f - value)*from + value*to;
    }


    private void CalculateGearFactor()
    {
        float f = (1 / (float) NoOfGears);
        // gear factor is a normalised representation of the current speed within the current gear's range of speeds.
        // We smooth towards the 'target' gear factor, so that revs don't instantly snap up or down when changing gear.
        var targetGearFactor = Mathf.InverseLerp(f*m_GearNum, f*(m_GearNum + 1), Mathf.Abs(CurrentSpeed/MaxSpeed));
        // Eases toward the target at deltaTime*5 per step; in gear 2 at f 0.5 the target is
        // InverseLerp(0.4, 0.6, 0.5) = 0.5.
        m_GearFactor = Mathf.Lerp(m_GearFactor, targetGearFactor, Time.deltaTime*5f);
    }


    private void CalculateRevs()
    {
        // calculate engine revs (for display / sound)
        // (this is done in retrospect - revs are not used in force/power calculations)
        CalculateGearFactor();
        // With m_RevRangeBoundary 1, gear 2 gives gearNumFactor 0.4 and a range of 0.64 to 1, and
        // gear factor 0.5 yields Revs 0.82. Move calls this before GearChanging, so it uses the
        // previous step's gear.
        var gearNumFactor = m_GearNum/(float) NoOfGears;
        var revsRangeMin = ULerp(0f, m_RevRangeBoundary, CurveFactor(gearNumFactor));
        var revsRangeMax = ULerp(m_RevRangeBoundary, 1f, gearNumFactor);
        Revs = ULerp(revsRangeMin, revsRangeMax, m_GearFactor);
    }
    /// <summary>
    /// Runs after ApplyDrive in Move, so the rear brake torque set here overrides the footbrake
    /// values written there.
    /// </summary>
    private void HandBrakeCtl(float handbrake)
    {
        if (handbrake > 0f)
        {
            if (CurrentSpeed >= 20f && isController)
            {
                SkidAudio();
            }
            // handbrake times float.MaxValue, so any positive input gives a maximal torque.
            var hbTorque = handbrake * m_MaxHandbrakeTorque;
            m_WheelColliders[2].brakeTorque = hbTorque;
            m_WheelColliders[3].brakeTorque = hbTorque;
            carLight.SetColor("_EmissionColor",new Color(0.3137255f,0,0,1f));
            // Steering either way at 5 km/h or more yaws the body 20 degrees that way through
            // Skid, which produces the drift.
            if (m_SteerAngle < 0 && CurrentSpeed >= 5)
            {
                Skid(-20, 10);
            }
            else if(m_SteerAngle > 0 && CurrentSpeed >= 5)
            {
                Skid(20, 10);
            }
            if (CurrentSpeed < 8)
            {
                SetRadiaLblur(0, 0.7f);
            }
            // Takes deltaTime/2 of the velocity off each step, about 1 percent at a 0.02 s step.
            m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, Time.deltaTime / 2);
            isHandBack = true;
            for (int i = 0; i < m_WheelColliders.Length; i++)
            {
                if (m_WheelColliders[i].transform.childCount != 0)
                {
                    // Each wheel with a TrailRenderer child switches its trail to the skid
                    // gradient.
                    if (m_WheelColliders[i].GetComponentInChildren<TrailRenderer>())
                    {
                        m_WheelColliders[i].GetComponentInChildren<TrailRenderer>().colorGradient = skidTrailColor;
                    }
                }
            }
        }
        else
        {
            if (isHandBack)
            {
                if (isSkidAudio)
                {
                    isSkidAudio = false;
                    source2.clip = null;
                }
                // Releases all four brakes; ApplyDrive may set footbrake torque again on later
                // steps.
                m_WheelColliders[0].brakeTorque = 0;
                m_WheelColliders[1].brakeTorque = 0;
                m_WheelColliders[2].brakeTorque = 0;
                m_WheelColliders[3].brakeTorque = 0;
                carLight.SetColor("_EmissionColor", new Color(0,0,0,1f));
                if (radiaLblur.lerpFactor > 0.1f)
                {
                    SetRadiaLblur(0, 0.7f);
                }
                for (int i = 0; i < m_WheelColliders.Length; i++)
                {
                    if (m_WheelColliders[i].transform.childCount != 0)
                    {
                        if (m_WheelColliders[i].GetComponentInChildren<TrailRenderer>() )
                        {
                            m_WheelColliders[i].GetComponentInChildren<TrailRenderer>().colorGradient = trailColor;
                        }
                    }
                }
                isHandBack = false;
            }
        }
    }
    /// <summary>
    /// Runs game time at quarter speed for 0.1 s of scaled time, which WaitForSeconds counts, so
    /// about 0.4 real seconds, then restores 1.
    /// </summary>
    private IEnumerator StopFPS()
    {
        Time.timeScale = 0.25f;
        yield return new WaitForSeconds(0.1f);
        Time.timeScale = 1f;
    }
    /// <summary>
    /// Uses isController from the previous step, showing rear trails when grounded and hiding them
    /// when not, and acts once after each change.
    /// </summary>
    public void CreatSkid()
    {
        if (isCreateSkid)
        {
            if (isController)
            {
                if (skid2&&skid3)
                {
                    skid2.gameObject.SetActive(true);
                    skid3.gameObject.SetActive(true);
                }
            }
            else
            {
                if (skid2 && skid3)
                {
                    skid2.gameObject.SetActive(false);
                    skid3.gameObject.SetActive(false);
                }
            }
            isCreateSkid = false;
        }
    }
    /// <summary>
    /// The vertical joystick axis arrives as both accel and footbrake, and the clamps below split
    /// it by sign.
    /// </summary>
    public void Move(float steering, float accel, float footbrake, float handbrake, bool isPress, bool isLoosen)
    {
        CreatSkid();
        // While isStop stays set at 80 km/h or more, a slow-motion coroutine starts on each call;
        // isStop clears once more than 0.1 s of deltaTime has added up.
        if (isStop && CurrentSpeed >= 80)
        {
            StartCoroutine(StopFPS());
        }
        if (isStop)
        {
            timeScale += Time.deltaTime;
        }
        if (timeScale > 0.1f)
        {
            isStop = false;
            timeScale = 0;
        }

        for (int i = 0; i < 4; i++)
        {
            Quaternion quat;
            Vector3 position;
            // Visual wheels copy each collider's world pose, which includes suspension travel and
            // spin.
            m_WheelColliders[i].GetWorldPose(out position, out quat);
            m_WheelMeshes[i].transform.position = position;
            m_WheelMeshes[i].transform.rotation = quat;
        }

//clamp input values
        AddOil(handbrake, isPress,isLoosen,accel);
        // AddOil runs before these clamps, so it sees raw values.
        steering = Mathf.Clamp(steering, -1, 1);
        AccelInput = accel = Mathf.Clamp(accel, 0, 1);
        // Negative input becomes a positive brake amount: -0.6 gives footbrake 0.6 and accel 0,
        // while 0.6 gives accel 0.6 and footbrake 0.
        BrakeInput = footbrake = -1*Mathf.Clamp(footbrake, -1, 0);
        handbrake = Mathf.Clamp(handbrake, 0, 1);

        //Set the steer on the front wheels.
        //Assuming that wheels 0 and 1 are the front wheels.
        m_SteerAngle = steering*m_MaximumSteerAngle;
        m_WheelColliders[0].steerAngle = m_SteerAngle;
        m_WheelColliders[1].steerAngle = m_SteerAngle;

        // Runs before drive because it refreshes isController and may realign velocity.
        SteerHelper();
        ApplyDrive(accel, footbrake); 
        // Capping after drive cuts a boost launch or added boost speed to m_Topspeed within the
        // same step.
        CapSpeed();

        //Set the handbrake.
        //Assuming that wheels 2 and 3 are the rear wheels.
        HandBrakeCtl(handbrake);
        if (CurrentSpeed > 0)
        {
            TrailFire();
        }

        AddDownForce();
        TractionControl();

        CalculateRevs();
        GearChanging();

    }
    private void CapSpeed()
    {
        // Stays 0 without a rigidbody, so nothing is capped.
        float speed = 0;
        if (m_Rigidbody)
        {
            speed = m_Rigidbody.velocity.magnitude;
        }
        switch (m_SpeedType)
        {
            case SpeedType.MPH:
                // Converts m/s to mph; over the cap, velocity is rescaled to the cap and keeps its
                // direction.
                speed *= 2.23693629f;
                if (speed > m_Topspeed)
                    m_Rigidbody.velocity = (m_Topspeed/2.23693629f)*m_Rigidbody.velocity.normalized;
                break;


            case SpeedType.KPH:
                // In KPH a cap of 200 is about 55.56 m/s.
                speed *= 3.6f;
                if (speed > m_Topspeed)
                    m_Rigidbody.velocity = (m_Topspeed/3.6f)*m_Rigidbody.velocity.normalized;
                break;
        }
    }
    private void ApplyDrive(float accel, float footbrake)
    {
        float thrustTorque;
        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                    // Torque is shared evenly: 1000 current torque gives 250 per wheel with
                    // four-wheel drive and 500 with two.
                    thrustTorque = accel * (m_CurrentTorque / 4f);
                    for (int i = 0; i < 4; i++)
                    {
                        m_WheelColliders[i].motorTorque = thrustTorque;
                    }

                break;

            case CarDriveType.FrontWheelDrive:
                    thrustTorque = accel * (m_CurrentTorque / 2f);
                    m_WheelColliders[0].motorTorque = m_WheelColliders[1].motorTorque = thrustTorque;
                break;

            case CarDriveType.RearWheelDrive:
                    thrustTorque = accel * (m_CurrentTorque / 2f);
                    m_WheelColliders[2].motorTorque = m_WheelColliders[3].motorTorque = thrustTorque;
                break;
        }

        for (int i = 0; i < 4; i++)
        {
            // Forward motion means above 5 km/h and within 50 degrees of facing; then footbrake
            // sets the brake torque, and a footbrake of 0 releases the brakes.
            var angle = Vector3.Angle(transform.forward, m_Rigidbody.velocity);
            if (CurrentSpeed > 5 && angle < 50f)
            {
                m_WheelColliders[i].brakeTorque = m_BrakeTorque*footbrake;
            }
            else if (footbrake > 0)
            {
                // Otherwise footbrake acts as reverse, putting negative torque on all four wheels
                // whatever the drive type.
                m_WheelColliders[i].brakeTorque = 0f;
                m_WheelColliders[i].motorTorque = -m_ReverseTorque*footbrake;
            }
        }
    }
    private void SteerHelper()
    {
        for (int i = 0; i < 4; i++)
        {
            WheelHit wheelhit;
            m_WheelColliders[i].GetGroundHit(out wheelhit);
            // A zero ground normal counts as airborne; because the flag is set per wheel in order,
            // it ends true only if every wheel is grounded.
            if (wheelhit.normal == Vector3.zero)
            {
                if (isController)
                {
                    isController = false;
                    isCreateSkid = true;
                }
                return; // wheels arent on the ground so dont realign the rigidbody velocity
            }
            else
            {
                if (!isController)
                {
                    isController = true;
                    isCreateSkid = true;
                }
            }
        }

        // this if is needed to avoid gimbal lock problems that will make the car suddenly shift direction
        if (Mathf.Abs(m_OldRotation - transform.eulerAngles.y) < 20f)
        {
            // Rotates velocity by the yaw turned since the last grounded step times m_SteerHelper:
            // a 3 degree turn at 0.5 swings it 1.5 degrees. A wrap from 359 to 1 reads as 358 and
            // fails the 20 degree test.
            var turnadjust = (transform.eulerAngles.y - m_OldRotation) * m_SteerHelper;
            Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
            m_Rigidbody.velocity = velRotation * m_Rigidbody.velocity;
        }
        // Updated only while all wheels are grounded, because the airborne case returns early.
        m_OldRotation = transform.eulerAngles.y;
    }


    // this is used to add more grip in relation to speed
    private void AddDownForce()
    {
        // Scales with speed in m/s: grounded gives 400 per m/s, and airborne with defense 8 and
        // m_Downforce 100 gives 100*(8+10) = 1800 per m/s, the int cast truncating m_Downforce/10.
        m_WheelColliders[0].attachedRigidbody.AddForce
            (-Vector3.up * 100 * (isController ? 4 : defense + (int)m_Downforce/10) 
            * m_WheelColliders[0].attachedRigidbody.velocity.magnitude);
    }


    // crude traction control that reduces the power to wheel if the car is wheel spinning too much
    private void TractionControl()
    {
        WheelHit wheelHit;
        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                // loop through all wheels
                for (int i = 0; i < 4; i++)
                {
                    // Each driven wheel adjusts the shared torque, so four-wheel drive changes it
                    // up to four times per step.
                    m_WheelColliders[i].GetGroundHit(out wheelHit);

                    AdjustTorque(wheelHit.forwardSlip);
                }
                break;

            case CarDriveType.RearWheelDrive:
                m_WheelColliders[2].GetGroundHit(out wheelHit);
                AdjustTorque(wheelHit.forwardSlip);

                m_WheelColliders[3].GetGroundHit(out wheelHit);
                AdjustTorque(wheelHit.forwardSlip);
                break;

            case CarDriveType.FrontWheelDrive:
                m_WheelColliders[0].GetGroundHit(out wheelHit);
                AdjustTorque(wheelHit.forwardSlip);

                m_WheelColliders[1].GetGroundHit(out wheelHit);
                AdjustTorque(wheelHit.forwardSlip);
                break;
        }
    }


    private void AdjustTorque(float forwardSlip)
    {
        // Each call moves torque by 10*m_TractionControl, so 5 at 0.5. The >= 0 test lets it dip
        // below zero by at most one step, and increases stop at full torque.
        if (forwardSlip >= m_SlipLimit && m_CurrentTorque >= 0)
        {
            m_CurrentTorque -= 10 * m_TractionControl;
        }
        else
        {
            m_CurrentTorque += 10 * m_TractionControl;
            if (m_CurrentTorque > m_FullTorqueOverAllWheels)
            {
                m_CurrentTorque = m_FullTorqueOverAllWheels;
            }
        }
    }
}
