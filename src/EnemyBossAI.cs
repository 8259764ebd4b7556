/*
 * Drives an AI-controlled car with ten wheel colliders. Update turns timers, raycasts and target
 * scans into the shared steering h, throttle v and handbrake values, then passes them to Move
 * every frame. Move applies steering, torque, braking, the speed cap, effects and traction control
 * in a fixed order. Obstacle checks run at most every half second and may start coroutines that
 * reverse and steer for a short random time, then restore v to 1 and h and handbrake to 0. A
 * one-second target scan picks the nearest collider ahead, and Turn then rotates the transform
 * toward it directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBossAI : MonoBehaviour
{
    #region 车体出来的车
    [SerializeField] private WheelCollider[] m_WheelColliders;//车体碰撞组件
    [SerializeField] private GameObject[] m_WheelMeshes;//车体拖尾组件
    [SerializeField] private Vector3 m_CentreOfMassOffset;
    [SerializeField] private float m_MaximumSteerAngle;
    /// <summary>
    /// Fraction of each frame's yaw change that SteerHelper also applies to the velocity direction;
    /// 0 leaves the velocity alone and 1 turns it fully with the body.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_SteerHelper; // 旋转辅助0-1
    /// <summary>
    /// Start sets the starting torque to full torque times (1 - this), and each AdjustTorque call
    /// moves the torque by 10 times this value.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_TractionControl; // 0-1 减少后车轮的速度
    [SerializeField] private CarDriveType m_CarDriveType = CarDriveType.FourWheelDrive;//驱动类型
    [SerializeField] private float m_Downforce = 100f;
    [SerializeField] private float m_Topspeed = 200; // 最大速度值
    [SerializeField] private static int NoOfGears = 5;
    /// <summary>
    /// Upper bound for m_CurrentTorque; ApplyDrive divides it by ten over all wheels in four-wheel
    /// drive, or by two for the two driven wheels otherwise.
    /// </summary>
    [SerializeField] private float m_FullTorqueOverAllWheels;
    [SerializeField] private float m_ReverseTorque;    // 改变车体方向的时候输出的制动力
    /// <summary>
    /// Start overwrites this with float.MaxValue, so any positive handbrake gives maximal brake
    /// torque on every wheel.
    /// </summary>
    [SerializeField] private float m_MaxHandbrakeTorque;
    [SerializeField] private SpeedType m_SpeedType;
    [SerializeField] private float m_RevRangeBoundary = 1f;
    /// <summary>
    /// Forward slip at or above this makes AdjustTorque lower the torque.
    /// </summary>
    [SerializeField] private float m_SlipLimit;
    [SerializeField] private float m_BrakeTorque;

    private Quaternion[] m_WheelMeshLocalRotations;
    private Vector3 m_Prevpos, m_Pos;
    private float m_SteerAngle;
    private int m_GearNum;
    private float m_GearFactor;
    private float m_OldRotation;
    /// <summary>
    /// Drive torque that traction control raises and lowers at runtime; only its upper limit is
    /// clamped.
    /// </summary>
    private float m_CurrentTorque;
    private Rigidbody m_Rigidbody;
    private const float k_ReversingThreshold = 0.01f;
    public bool Skidding { get; private set; }
    public float BrakeInput { get; private set; }
    public float CurrentSteerAngle { get { return m_SteerAngle; } }
    /// <summary>
    /// Always km/h, converted from the rigidbody's m/s regardless of m_SpeedType; the stuck check,
    /// effect scaling and brake threshold all read this value.
    /// </summary>
    public float CurrentSpeed { get { return m_Rigidbody.velocity.magnitude * 3.6f; } }
    public float MaxSpeed { get { return m_Topspeed; } set { m_Topspeed = value; } }
    public float Revs { get; private set; }
    public float AccelInput { get; private set; }

    [Header("TrailFireParticle")]
    public Material carLight;
    private bool isHandBack;
    public Color minColor;
    private Color originalColor = new Color(58f / 255f, 0f, 0f, 1f); //默认红色
    public Transform trailFire;//车尾火焰管理
    public Transform addOilFire;//喷油火焰管理
    public bool isController = true;//是否转向轮子
    public ParticleSystem[] particle;
    public ParticleSystem[] addOilParticles;
    private float[] m_OriginalStartSize;
    private float[] m_OriginalLifetime;
    /// <summary>
    /// Baselines captured in Start that TrailFire scales by speed.
    /// </summary>
    private Color[] m_OriginalStartColor;
    public Vector3 colSize;

    [Header("EnemyAI_EludeBarrier")]
    private float offsetRay = 1.1f;//射线偏移量
    private Collider colBarrier;//前方碰撞到的物体
    private Collider colWall;//侧方碰撞到的物体
    public LayerMask maskEludeBarrier;//躲避障碍物层级
    public Transform[] rayPoints = new Transform[3];
    /// <summary>
    /// h starts at 0 (straight) and v at 1 (full throttle); the coroutines below overwrite both and
    /// restore them when they end.
    /// </summary>
    private float h, v = 1f;//赋值方向
    private float handbrake;//手刹
    private bool isAddOil;//是否喷油
    private bool isCloseOil;//是否关闭火焰
    /// <summary>
    /// Cleared by each obstacle check and re-armed by Update after 0.5 seconds.
    /// </summary>
    private bool isCheckAI = true;//启动AI控制
    private float aiIntervalTimer;//AI间隔时间计时器
    private float dis;

    [Header("EnemyAI_FollowUp")]
    public Collider target;//目标射线层级
    public LayerMask maskFollowUp;//跟随层级
    /// <summary>
    /// Reused across scans and cleared before each one.
    /// </summary>
    List<Collider> targetsList = new List<Collider>();//锁定目标列表
    /// <summary>
    /// isFollowUp keeps only one CheckFollowUp wait running at a time; isTurn makes Update call
    /// Turn every frame.
    /// </summary>
    bool isFollowUp = true, isTurn;

    [Header("EnemyAI_FindPlayer")]
    private Transform player;
    private int EnemyAIWay;
    private Transform skid2;
    private Transform skid3;
    // Start is called before the first frame update

    public Transform wheelCols;//四个轮子效果管理
    public GameObject wheelMeshs;//四个轮子效果管理
    /// <summary>
    /// While set, obstacle checks are suspended so LeaveJmp's reversing is not overridden.
    /// </summary>
    private bool isJmp;
    private float jmpTimer;
    private bool isFindPlayer;//追踪玩家
    /// <summary>
    /// Starts true so the first Move sets the rear trail visibility.
    /// </summary>
    private bool isCreateSkid = true;
    #endregion

    void Start()
    {

        #region 车体出来的车
        // The arrays keep their inspector lengths but are refilled in the child order of wheelCols
        // and wheelMeshs, so child order fixes each index's role; Move and ApplyDrive address
        // indices 0 to 9, so ten wheels are required.
        m_WheelColliders = new WheelCollider[m_WheelColliders.Length];
        m_WheelMeshes = new GameObject[m_WheelMeshes.Length];
        for (int i = 0; i < wheelCols.childCount; i++)
        {
            m_WheelColliders[i] = wheelCols.GetChild(i).GetComponent<WheelCollider>();
            m_WheelMeshes[i] = wheelMeshs.transform.GetChild(i).gameObject;
        }

        // One ParticleSystem is taken from each child of the two fire holders.
        particle = new ParticleSystem[trailFire.childCount];
        addOilParticles = new ParticleSystem[addOilFire.childCount];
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
        //设置重心
        m_WheelColliders[0].attachedRigidbody.centerOfMass = m_CentreOfMassOffset;
        m_MaxHandbrakeTorque = float.MaxValue;//设置最大制动扭矩
        m_Rigidbody = GetComponent<Rigidbody>();
        // Example: full torque 2000 with traction control 0.25 gives 2000 - 500 = 1500.
        m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl * m_FullTorqueOverAllWheels);

        //获取初始値
        m_OriginalStartSize = new float[particle.Length];
        m_OriginalLifetime = new float[particle.Length];
        m_OriginalStartColor = new Color[particle.Length];
        for (int i = 0; i < particle.Length; i++)
        {
            // Only the constant mode of start size and lifetime is read; these are the full-speed
            // values TrailFire scales down.
            m_OriginalStartSize[i] = particle[i].main.startSize.constant;
            m_OriginalLifetime[i] = particle[i].main.startLifetime.constant;
            // The baseline colour is white, not the particle's own, so TrailFire fades from white
            // toward black.
            m_OriginalStartColor[i] = Color.white;
        }

        colSize = transform.GetComponent<BoxCollider>().size;//获取车体控制盒子碰撞器的大小
        // The first TrailRenderer under rear wheels 8 and 9 is used; CreatSkid toggles these two
        // objects.
        skid2 = m_WheelColliders[8].GetComponentInChildren<TrailRenderer>().transform;//获取左后轮子的拖尾特效
        skid3 = m_WheelColliders[9].GetComponentInChildren<TrailRenderer>().transform;//获取右后轮子的拖尾特效
        // With 0, Update runs the target scan and never calls TurnPlayer.
        EnemyAIWay = 0;
        #endregion
    }

    // Update is called once per frame
    void Update()
    {
        if (!isCheckAI)
        {
            // Time only accumulates while checks are disabled, so obstacle checks happen at most
            // once per 0.5 seconds.
            aiIntervalTimer += Time.deltaTime;
            if (aiIntervalTimer >= 0.5f)//计时器
            {
                isCheckAI = true;
                aiIntervalTimer = 0f;
            }
        }
        //卡住离开
        if (CurrentSpeed < 0.5f)
        {
            // If speed stays below 0.5 km/h for over a second, LeaveJmp reverses for four seconds;
            // any faster frame resets the count.
            jmpTimer += Time.deltaTime;
            if (jmpTimer > 1)
            {
                isJmp = true;
                StartCoroutine(LeaveJmp(4f));//退后一段时间后强行离开卡住状态
                jmpTimer = 0f;
            }
        }
        else
        {
            jmpTimer = 0f;
        }

        //AI躲避障碍物
        if (isCheckAI && !isJmp)
        {
            EludeBarrierAI();
        }

        #region AI锁定追踪目标
        if (isFollowUp && EnemyAIWay == 0)
        {
            // CheckFollowUp clears isFollowUp itself, so a new scan can start only after the
            // previous one's one-second wait.
            StartCoroutine(CheckFollowUp(1f));//AI锁定和追踪
        }
        if (isTurn)
        {
            Turn();//追踪目标
        }
        if (isFindPlayer && EnemyAIWay != 0)
        {
            TurnPlayer();//发现玩家 追踪玩家
        }
        #endregion

        //移动赋值
        Move(h, v, v, handbrake);

    }

    #region 车体出来的车
    /// <summary>
    /// Update calls this as Move(h, v, v, handbrake), so v serves as both accel, clamped to 0..1,
    /// and footbrake, the negated part in -1..0. For v = 1: accel 1 and footbrake 0. For v = -1:
    /// accel 0 and footbrake 1, which ApplyDrive turns into braking or reversing.
    /// </summary>
    public void Move(float steering, float accel, float footbrake, float handbrake) //移动总控制
    {
        // Each mesh copies its collider's world pose, so the visuals follow the wheel physics.
        for (int i = 0; i < 10; i++)
        {
            Quaternion quat;
            Vector3 position;
            m_WheelColliders[i].GetWorldPose(out position, out quat);
            m_WheelMeshes[i].transform.position = position;
            m_WheelMeshes[i].transform.rotation = quat;
        }

        steering = Mathf.Clamp(steering, -1, 1);//界定范围
        AccelInput = accel = Mathf.Clamp(accel, 0, 1);//界定范围
        BrakeInput = footbrake = -1 * Mathf.Clamp(footbrake, -1, 0);//界定范围
        handbrake = Mathf.Clamp(handbrake, 0, 1);//界定范围

        //Set the steer on the front wheels.
        m_SteerAngle = steering * m_MaximumSteerAngle;//获取方向角度
        // Only wheels 0 to 3 steer.
        m_WheelColliders[0].steerAngle = m_SteerAngle;
        m_WheelColliders[1].steerAngle = m_SteerAngle;
        m_WheelColliders[2].steerAngle = m_SteerAngle;
        m_WheelColliders[3].steerAngle = m_SteerAngle;
        // SteerHelper runs first because it updates isController, which the later effects read.
        // ApplyDrive runs before HandBrakeCtl, so handbrake torque overrides the footbrake torque
        // set in the same frame.
        SteerHelper();
        ApplyDrive(accel, footbrake);//刹车
        CapSpeed();//速度限制
        HandBrakeCtl(handbrake);
        if (CurrentSpeed > 0)
        {
            TrailFire();//车屁股火焰
        }
        AddOil(handbrake);
        AddDownForce();
        TractionControl();//牵引控制
        CreatSkid();
    }

    /// <summary>
    /// Scales the velocity back to the top speed and keeps its direction; for example, a top speed
    /// of 200 in KPH caps the speed at 200 / 3.6 ≈ 55.6 m/s.
    /// </summary>
    private void CapSpeed()// Cap the speed of the car
    {
        float speed = m_Rigidbody.velocity.magnitude;
        switch (m_SpeedType)
        {
            case SpeedType.MPH:
                speed *= 2.23693629f;
                if (speed > m_Topspeed)
                    m_Rigidbody.velocity = (m_Topspeed / 2.23693629f) * m_Rigidbody.velocity.normalized;
                break;
            case SpeedType.KPH:
                speed *= 3.6f;
                if (speed > m_Topspeed)
                    m_Rigidbody.velocity = (m_Topspeed / 3.6f) * m_Rigidbody.velocity.normalized;
                break;
        }
    }

    private void ApplyDrive(float accel, float footbrake)//控制车子马力和刹车
    {

        float thrustTorque;
        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                // Torque is split evenly over ten wheels, for example 1500 gives 150 each.
                thrustTorque = accel * (m_CurrentTorque / 10f);
                for (int i = 0; i < 10; i++)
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
                m_WheelColliders[8].motorTorque = m_WheelColliders[9].motorTorque = thrustTorque;
                break;
        }

        for (int i = 0; i < 10; i++)
        {
            // Above 5 km/h and moving within 50° of facing, footbrake becomes brake torque.
            // Otherwise a positive footbrake clears the brakes and drives the wheels backward with
            // m_ReverseTorque. So v = -1 first brakes a forward-moving car, then reverses it once
            // it is slow.
            if (CurrentSpeed > 5 && Vector3.Angle(transform.forward, m_Rigidbody.velocity) < 50f)
            {
                m_WheelColliders[i].brakeTorque = m_BrakeTorque * footbrake;
                m_WheelColliders[i].brakeTorque = m_BrakeTorque * footbrake;
            }
            else if (footbrake > 0)
            {
                m_WheelColliders[i].brakeTorque = 0f;
                m_WheelColliders[i].motorTorque = -m_ReverseTorque * footbrake;
            }
        }
    }

    private void SteerHelper() // 辅助控制
    {
        // A wheel with a zero hit normal has no ground contact: the car counts as airborne and the
        // method returns before the velocity correction. Each change between grounded and airborne
        // sets isCreateSkid, so CreatSkid updates the trails once.
        for (int i = 0; i < 10; i++)
        {
            WheelHit wheelhit;
            m_WheelColliders[i].GetGroundHit(out wheelhit);
            if (wheelhit.normal == Vector3.zero)
            {
                if (isController)
                {
                    isController = false;
                    isCreateSkid = true;
                }
                return;
            }
            if (!isController)
            {
                isController = true;
                isCreateSkid = true;
            }
        }

        // Rotates the velocity by m_SteerHelper times the yaw change since last frame; changes of
        // 15° or more are skipped, including a wrap from 359° to 1°, which reads as 358. Example:
        // yaw 10° to 14° with a helper of 0.5 turns the velocity by 2°.
        if (Mathf.Abs(m_OldRotation - transform.eulerAngles.y) < 15)

        {
            var turnadjust = (transform.eulerAngles.y - m_OldRotation) * m_SteerHelper;
            Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
            m_Rigidbody.velocity = velRotation * m_Rigidbody.velocity;
        }
        m_OldRotation = transform.eulerAngles.y;
    }

    private void AddDownForce()//下压力　加持
    {
        // Only applies while airborne; the downward force grows with speed in m/s.
        if (!isController)
            m_WheelColliders[0].attachedRigidbody.AddForce(-Vector3.up * m_Downforce * 100 * m_WheelColliders[0].attachedRigidbody.velocity.magnitude);
    }

    private void TractionControl()
    {
        WheelHit wheelHit;
        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                // With four-wheel drive, AdjustTorque runs ten times per frame, so the torque can
                // move by up to 100 × m_TractionControl each frame.
                for (int i = 0; i < 10; i++)
                {
                    m_WheelColliders[i].GetGroundHit(out wheelHit);
                    AdjustTorque(wheelHit.forwardSlip);
                }
                break;

            case CarDriveType.RearWheelDrive:
                m_WheelColliders[8].GetGroundHit(out wheelHit);
                AdjustTorque(wheelHit.forwardSlip);

                m_WheelColliders[9].GetGroundHit(out wheelHit);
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

    // 滑移计算　扭矩调整
    private void AdjustTorque(float forwardSlip)
    {
        // Each call steps the torque by 10 × m_TractionControl: down when slip reaches the limit
        // and torque is non-negative, otherwise up, capped at full torque. With 0.5, 1500 becomes
        // 1495 on slip, and the torque can dip one step below zero.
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

    #endregion
    #region 顶置的车
    /// <summary>
    /// 控制车急转弯 Player专用
    /// </summary>
    /// <param name="angle"></param>
    private void Skid(int angle, float smooth)
    {
        //插值向左向右旋转车
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + angle, transform.eulerAngles.z), Time.deltaTime * smooth);
    }

    /// <summary>
    /// 控制车尾火花
    /// </summary>
    private void TrailFire()
    {
        //变化速度
        float changeValue = CurrentSpeed > 80 ? 1 : CurrentSpeed / 80;
        // changeValue is speed / 80 capped at 1; at 40 km/h, lifetime, size and colour (alpha
        // included) are halved.
        for (int i = 0; i < particle.Length; i++)
        {
            var mainModule = particle[i].main;
            mainModule.startLifetime = m_OriginalLifetime[i] * changeValue;
            mainModule.startSize = m_OriginalStartSize[i] * changeValue;
            mainModule.startColor = m_OriginalStartColor[i] * changeValue;
        }
    }

    /// <summary>
    /// 后面喷油
    /// </summary>
    /// <param name="handbrake"></param>
    private void AddOil(float handbrake)
    {
        // While boosting, the colour moves halfway to its goal each frame. The goal is white at
        // 100 km/h or more while grounded, otherwise minColor.
        if (isAddOil && handbrake < 0.1f)
        {
            if (CurrentSpeed >= 100 && isController)
            {
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    var mainModule = addOilParticles[i].main;
                    mainModule.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, Color.white, 0.5f);
                }
            }
            else
            {
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    var mainModule = addOilParticles[i].main;
                    mainModule.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);
                }
            }
            //加速
            if (isController)
            {
                // Adds about 26.7 m/s² of forward acceleration while grounded, on top of the wheel
                // torque.
                m_Rigidbody.velocity += Time.deltaTime * 80f / 3 * transform.forward;
            }
        }
        else if (isCloseOil || handbrake > 0.1f)
        {
            // Stopping the boost or pulling the handbrake fades the flames toward minColor.
            for (int i = 0; i < addOilParticles.Length; i++)
            {
                var mainModule = addOilParticles[i].main;
                mainModule.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);
            }
        }
    }

    /// <summary>
    /// 曲线计算
    /// </summary>
    private static float CurveFactor(float factor)
    {
        // Eases input: 0 gives 0, 0.5 gives 0.75 and 1 gives 1.
        return 1 - (1 - factor) * (1 - factor);
    }
    #endregion
    #region 车屁股出来的东西 2角拖尾 1个地刺 地刺需要用到时隐藏拖尾　
    /// <summary>
    /// 手刹 左右两后轮拖尾显示
    /// </summary>
    /// <param name="handbrake"></param>
    private void HandBrakeCtl(float handbrake)
    {
        if (handbrake > 0f)
        {
            var hbTorque = handbrake * m_MaxHandbrakeTorque;
            m_WheelColliders[8].brakeTorque = hbTorque;
            m_WheelColliders[9].brakeTorque = hbTorque;
            // All wheels, not only the rear pair, get the handbrake torque.
            for (int i = 0; i < m_WheelColliders.Length; i++)
            {
                m_WheelColliders[i].brakeTorque = hbTorque;//手刹时一有车度制动器
            }

            //手刹灯
            carLight.SetColor("_EmissionColor", new Color(80f / 255f, 0, 0, 1f));
            //急转弯
            if (m_SteerAngle < 0 && CurrentSpeed >= 5)//左
            {
                // Above 5 km/h, the handbrake also yaws the body toward the steering side.
                Skid(-20, 5f);
            }
            else if (m_SteerAngle > 0 && CurrentSpeed >= 5)//右
            {
                Skid(20, 5);
            }

            //手刹减速
            m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, Time.deltaTime / 2);
            // Marks that the release branch must clear brake torque and the light exactly once.
            isHandBack = true;
        }
        else
        {
            if (isHandBack)
            {
                for (int i = 0; i < m_WheelColliders.Length; i++)
                {
                    m_WheelColliders[i].brakeTorque = 0f;
                }
                carLight.SetColor("_EmissionColor", new Color(0, 0, 0, 1f));
                isHandBack = false;
            }

        }
    }

    /// <summary>
    /// 显示左右轮拖尾
    /// </summary>
    public void CreatSkid()
    {
        // Runs only when SteerHelper has flagged a grounded or airborne change: trails show while
        // grounded and hide in the air.
        if (isCreateSkid)
        {
            if (isController)
            {
                skid2.gameObject.SetActive(true);
                skid3.gameObject.SetActive(true);
            }
            else
            {
                skid2.gameObject.SetActive(false);
                skid3.gameObject.SetActive(false);
            }
            isCreateSkid = false;
        }
    }
    #endregion

    #region AI行为逻辑
    /// <summary>
    /// 躲避障碍物
    /// </summary>
    private void EludeBarrierAI()
    {
        // Disables further checks until Update re-arms them, and clears the previous hits so
        // FollowUpEnemy sees only this check's results.
        isCheckAI = false;
        colBarrier = null;
        colWall = null;

        float currentSpeed = m_Rigidbody.velocity.magnitude;//当前速度

        //分别在正前方左中右三个位置 ，由前向后发射射线，碰到了就会退后
        for (int i = 0; i < rayPoints.Length; i++)
        {
            // Ray length is twice the speed in m/s, for example 20 m at 10 m/s; at a standstill it
            // is zero and nothing is hit. The first ray that hits wins, and dis is measured from
            // the car's centre.
            if (Physics.Raycast(new Ray(rayPoints[i].transform.position, transform.forward), out RaycastHit hit, currentSpeed * 2, maskEludeBarrier))
            {
                colBarrier = hit.collider;
                dis = Vector3.Distance(hit.point, transform.position);//自身和碰撞物的点的距离
                break;
            }
        }

        //运动状态
        if (colBarrier == null)//无碰撞
        {
            // On the first clear check after an obstacle, the player pursuit flag is set and the
            // method returns.
            v = 1;
            if (!isFindPlayer)
            {
                isFindPlayer = true;
                return;
            }
        }
        else//前方出现障碍物
        {
            isFindPlayer = false;
            isTurn = false;//撞击后不继续锁定

            #region AI躲避障碍物
            //如果是普通物体
            if (colBarrier.CompareTag("Barrier"))
            {
                // Example at 12 m/s: a hit closer than 10 m starts WayOne, closer than 14.4 m
                // starts WayTwo, and from 14.4 to the 24 m ray length nothing starts.
                if (dis < currentSpeed / 1.2f)//距离很近
                {
                    StartCoroutine(WayOne(Random.Range(0.5f, 0.8f)));
                }
                else if (dis < currentSpeed * 1.2f)
                {
                    StartCoroutine(WayTwo(Random.Range(0.5f, 0.8f)));
                }
            }
            //如果是墙
            else if (colBarrier.CompareTag("Wall"))
            {
                //分别从自身右边，和自身左边发射两条射线，查看能不能照到物体。
                int i = 0;
                // Checks right-forward first, then left-forward; after a hit, i keeps the index of
                // the side that hit.
                for (; i < 2; i++)
                {
                    //两条射线的方向，i为0时候是玩家右方，i为1时候玩家是左方
                    Vector3 dir = i == 0 ? transform.right + transform.forward : -transform.right + transform.forward;

                    if (Physics.Raycast(new Ray(transform.position, dir.normalized), out RaycastHit hit, currentSpeed * 2, maskEludeBarrier))//维度转向
                    {
                        colWall = hit.collider;
                        break;
                    }
                }

                if (colWall == null)//没有击中墙壁，则认为当前就是在转弯
                {
                    if (dis < currentSpeed / 1.2f)//距离太近
                    {
                        StartCoroutine(WayOne(Random.Range(0.5f, 0.8f)));
                    }
                    else if (dis < currentSpeed * 1.2f)
                    {
                        StartCoroutine(WayTwo(Random.Range(0.5f, 0.8f)));
                    }
                }
                else
                {
                    if (colWall != null && i == 0)//当汽车发现障碍物在右侧时,可以转向左侧。
                    {
                        // WallTurn receives 0 when the wall was found to the right-forward and 1
                        // for the left-forward side.
                        StartCoroutine(WallTurn(Random.Range(0.5f, 0.8f), i));
                    }
                    else if (colWall != null)
                    {
                        StartCoroutine(WallTurn(Random.Range(0.5f, 0.8f), i));
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 侧翻后再次使汽车正常行驶
    /// </summary>
    /// <param name="timer"></param>
    /// <returns></returns>
    IEnumerator LeaveJmp(float timer)
    {
        // Each coroutine writes the h, v and handbrake that Update feeds to Move; one that ends
        // restores them even while another started later is still running.
        v = -1;//后退

        yield return new WaitForSeconds(timer);
        v = 1;//前进
        isJmp = false;
    }

    /// <summary>
    /// 检查锁定自瞄目标
    /// </summary>
    IEnumerator CheckFollowUp(float timer)
    {
        isFollowUp = false;
        // Radius 60 is the scan range; the lock limit below is 50.
        FollowUpEnemy(60);//自动扫描自瞄目标，以自身为原点，半径为60,的区域，查找在自身正前方的玩家汽车
        yield return new WaitForSeconds(timer);
        isFollowUp = true;
    }

    /// <summary>
    ///追踪其他Player目标
    /// </summary>
    /// <param name="checkRadius"></param>
    private void FollowUpEnemy(float checkRadius)
    {
        //没有障碍物时候
        if (colBarrier == null && colWall == null)
        {
            // A new scan only happens while nothing is locked.
            if (target == null)
            {
                //检查自身球形范围内，属于maskEnemyFollowUp层级的物体
                Collider[] cols = Physics.OverlapSphere(transform.position, checkRadius, maskFollowUp);
                targetsList.Clear();

                //判断这些物体的位置是否在自身正方向上，是的话则加入列表中
                for (int i = 0; i < cols.Length; i++)
                {
                    // The car's own collider is skipped, and a positive dot with forward keeps
                    // only colliders in front.
                    if (cols[i] == GetComponent<Collider>()) continue;

                    //自身正方向向量点乘目标方向向量，如果为正则表示在自身前方
                    if (Vector3.Dot(transform.forward, cols[i].transform.position - transform.position) > 0)
                    {
                        targetsList.Add(cols[i]);
                    }
                }

                if (targetsList.Count != 0)
                {
                    target = targetsList[0];
                    //如果不确定的话，就前者和每个物体比较，最终找到最近的物体
                    if (targetsList.Count > 1 && target)
                    {
                        // The nearest candidate becomes the target; entries destroyed since the
                        // scan are skipped.
                        float minDistance = Vector3.Distance(transform.position, targetsList[0].transform.position);

                        for (int i = 1; i < targetsList.Count; i++)
                        {
                            if (targetsList[i] == null)
                            {
                                continue;
                            }
                            float dis = Vector3.Distance(transform.position, targetsList[i].transform.position);
                            if (dis < minDistance)
                            {
                                minDistance = dis;
                                target = targetsList[i];
                            }
                        }
                    }
                }
            }

            //若目标不为空
            if (target != null)
            {
                //锁定期延至50米，超过则解除锁定
                if (Vector3.Distance(transform.position, target.transform.position) > 50)
                {
                    // Because the scan reaches 60 but the lock ends beyond 50, a target found at
                    // 55 m is dropped in the same call and the boost is stopped.
                    isTurn = false;
                    target = null;
                    isCloseOil = true;
                    isAddOil = false;
                }
                else//开启转弯
                {
                    isTurn = true;
                }
            }
        }
    }

    /// <summary>
    /// 自瞄转弯
    /// </summary>
    private void Turn()
    {
        //无目标退出
        if (!target) return;
        // Setting isAddOil each frame keeps AddOil boosting while locked on.
        isCloseOil = false;
        isAddOil = true;

        if (target != null)//自动转身
        {
            // 向着目标旋转
            Vector3 targetDir = Vector3.RotateTowards(transform.forward, target.transform.position - transform.position, Time.deltaTime, 0);

            // 根据方向创建一个旋转
            Quaternion targetRotation = Quaternion.LookRotation(targetDir);

            // The rotation is replaced directly, turning at most Time.deltaTime radians per frame
            // (about 57° per second), including pitch toward the target's height.
            transform.rotation = targetRotation;
        }
    }

    private void TurnPlayer()
    {
        isCloseOil = false;
        isAddOil = true;
        // Turns toward the player transform at the same rate as Turn.
        Vector3 targetDir = Vector3.RotateTowards(transform.forward, player.position - transform.position, Time.deltaTime, 0);
        // 根据方向创建一个旋转
        Quaternion targetRotation = Quaternion.LookRotation(targetDir);

        transform.rotation = targetRotation;
    }

    /// <summary>
    /// 向左向右转向
    /// </summary>
    /// <param name="timer"></param>
    /// <returns></returns>
    IEnumerator WayOne(float timer)
    {
        v = -1;//后退
        // An existing steer direction is kept; a random side of -1 or 1 is picked only when
        // steering is straight.
        if (h == 0)
        {
            //0或1中选则
            h = Random.Range(0, 2) == 0 ? -1 : 1;
        }

        // With the maximal handbrake torque this locks every wheel while reversing.
        handbrake = 1;//打开手刹
        yield return new WaitForSeconds(timer);
        v = 1;//关闭后退
        h = 0;
        handbrake = 0;//关闭手刹
    }

    /// <summary>
    /// 直接向左向右转向
    /// </summary>
    /// <param name="timer"></param>
    /// <returns></returns>
    IEnumerator WayTwo(float timer)
    {
        v = -1;//后退
        // Always picks a new random side and leaves the handbrake off.
        h = Random.Range(0, 2) == 0 ? -1 : 1;

        yield return new WaitForSeconds(timer);
        v = 1;//关闭后退
        h = 0;
    }

    /// <summary>
    /// 侧方转向
    /// </summary>
    /// <param name="timer"></param>
    /// <param name="dirNum"></param>
    /// <returns></returns>
    IEnumerator WallTurn(float timer, int dirNum)
    {
        v = -1;//后退
        // A wall to the right-forward (0) gives h = -1, a negative steer angle; the left side (1)
        // gives +1.
        h = dirNum == 0 ? -1 : 1;//0向右,1向左
        handbrake = 1;//手刹
        yield return new WaitForSeconds(timer);
        v = 1;//开启后退
        h = 0;
        handbrake = 0;//关闭手刹
    }

    #endregion

}
