/*
 * Drives an AI car built on wheel colliders and a rigidbody, choosing its inputs each frame and
 * then applying them like a player's. Update runs the timers and stuck check, scans ahead with
 * raycasts, either homes on the nearest collider in front or steers toward the Player-tagged
 * object, and finally calls Move with the shared fields h, v and handbrake. Short coroutines
 * overwrite those three fields for a random half-second or so and then put them back to driving
 * straight ahead. Move then steers, applies torque, caps speed, handles the handbrake, scales the
 * particle effects, adds downforce and adjusts traction. Start must run first, because it fills
 * the particle arrays, the rigidbody and the skid trail transforms that these steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    #region EnemyAI
    /// <summary>
    /// Selects which wheels get motor torque in ApplyDrive and which wheels TractionControl samples
    /// for slip.
    /// </summary>
    [SerializeField] private CarDriveType m_CarDriveType = CarDriveType.FourWheelDrive;
    /// <summary>
    /// Index order matters throughout: 0 and 1 are steered in Move, 2 and 3 get the handbrake
    /// torque and must each hold a TrailRenderer child that Start looks up.
    /// </summary>
    [SerializeField] private WheelCollider[] m_WheelColliders = new WheelCollider[4];
    [SerializeField] private GameObject[] m_WheelMeshes = new GameObject[4];
    [SerializeField] private WheelEffect[] m_WheelEffects = new WheelEffect[4];
    [SerializeField] private Vector3 m_CentreOfMassOffset;
    [SerializeField] private float m_MaximumSteerAngle;
    /// <summary>
    /// Fraction of each frame's yaw change that SteerHelper also applies to the velocity; 0 leaves
    /// the velocity alone, 1 turns it fully with the body.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_SteerHelper;
    /// <summary>
    /// Start begins the torque at full × (1 − this) and AdjustTorque moves it in steps of 10 ×
    /// this; for example, full 2500 and 0.5 start at 1250 with steps of 5.
    /// </summary>
    [Range(0, 1)] [SerializeField] private float m_TractionControl;
    [SerializeField] private float m_FullTorqueOverAllWheels;
    [SerializeField] private float m_ReverseTorque;
    /// <summary>
    /// AddDownForce multiplies this by 5 and by the speed in m/s, so the push grows linearly with
    /// speed.
    /// </summary>
    [SerializeField] private float m_Downforce = 100f;
    /// <summary>
    /// Compared in the unit chosen by m_SpeedType inside CapSpeed.
    /// </summary>
    [SerializeField] private float m_Topspeed = 200f;
    /// <summary>
    /// Start overwrites this with float.MaxValue, so any handbrake input above zero locks the rear
    /// wheels whatever the inspector says.
    /// </summary>
    [SerializeField] private float m_MaxHandbrakeTorque;
    [SerializeField] private SpeedType m_SpeedType;
    /// <summary>
    /// Forward slip at or above this makes AdjustTorque cut torque instead of restoring it.
    /// </summary>
    [SerializeField] private float m_SlipLimit;
    [SerializeField] private float m_BrakeTorque;

    [SerializeField] private float m_RevRangeBoundary = 1f;
    [SerializeField] private static int NoOfGears = 5;
    private Quaternion[] m_WheelMeshLocalRotations;
    private Vector3 m_Prevpos, m_Pos;
    private float m_SteerAngle;
    private int m_GearNum;
    private float m_GearFactor;
    private float m_OldRotation;
    private float m_CurrentTorque;
    private Rigidbody m_Rigidbody;
    private const float k_ReversingThreshold = 0.01f;

    private Color originalColor = new Color(58f / 255f, 0, 0, 1);
    public bool Skidding { get; private set; }
    public float BrakeInput { get; private set; }
    public float CurrentSteerAngle { get { return m_SteerAngle; } }
    /// <summary>
    /// Always km/h (m/s × 3.6), whatever m_SpeedType is; the 0.5, 5, 80 and 100 thresholds below
    /// are in this unit.
    /// </summary>
    public float CurrentSpeed { get { return m_Rigidbody.velocity.magnitude * 3.6f; } }
    public float MaxSpeed { get { return m_Topspeed; } set { m_Topspeed = value; } }
    public float Revs { get; private set; }
    public float AccelInput { get; private set; }

    [Header("TrailFireParticle")]
    public Material carLight;
    /// <summary>
    /// Set while the handbrake is held, so the release branch of HandBrakeCtl clears brake torque
    /// and the light only once.
    /// </summary>
    private bool isHandBack = false;
    /// <summary>
    /// Colour the oil particles fade toward whenever the boost is not running.
    /// </summary>
    public Color minColor;
    public Transform trailFire;
    public Transform addOilFire;
    public ParticleSystem[] particle;
    public ParticleSystem[] addOilParticles;
    private float[] m_OriginalStartSize;
    private float[] m_OriginalLifetime;
    private Color[] m_OriginalStartColor;
    /// <summary>
    /// True only while every wheel reports ground contact in SteerHelper; it gates the boost in
    /// AddOil and whether the skid trails are shown.
    /// </summary>
    public bool isController = true;

    public Vector3 colSize;
    /// <summary>
    /// Result of the latest forward scan; FollowUpEnemy only searches while this and colWall are
    /// both null.
    /// </summary>
    private Collider colBarrier;
    private Collider colWall;
    public LayerMask maskEludeBarrier;

    /// <summary>
    /// Steering input for Move, from −1 to 1; the coroutines set it and 0 means straight ahead.
    /// </summary>
    private float h = 0;
    private float handbrake = 0;
    #region EnemyAI_EludeBarrier
    [Header("EnemyAI_EludeBarrier")]
    private float offsetRay = 1.1f;//射线偏量值
    public Transform[] rayPoints = new Transform[3];
    /// <summary>
    /// Passed to Move as both accel and footbrake: 1 gives full throttle and no brake, while −1
    /// gives zero throttle and footbrake 1, which brakes or reverses in ApplyDrive.
    /// </summary>
    private float v = 1f;
    /// <summary>
    /// Cleared by each scan and set again by Update after 0.5 s, so EludeBarrierAI runs at most
    /// twice a second.
    /// </summary>
    private bool isCheckAI = true;
    #endregion

    #region Offensive logic/EnemyAI_FollowUp
    private List<Collider> targetsList = new List<Collider>();
    [Header("EnemyAI_FollowUp")]
    public Collider target;
    public LayerMask maskFollowUp;//指定检测某个层级的物体
    /// <summary>
    /// Cleared while a CheckFollowUp coroutine waits, so Update starts at most one search per
    /// second.
    /// </summary>
    private bool isFollowUp = true;
    #endregion

    #region Create skid follow direction
    /// <summary>
    /// Set whenever SteerHelper sees the grounded state change, so CreatSkid shows or hides the
    /// trails once per change.
    /// </summary>
    private bool isCreateSkid = true;

    #endregion

    #region Determine skid color 
    /// <summary>
    /// Turn and TurnPlayer set isAddOil, and FollowUpEnemy sets isCloseOil when it drops a target;
    /// AddOil reads both to decide whether to boost or fade.
    /// </summary>
    private bool isAddOil;
    private bool isCloseOil;
    #endregion

    #region Detect collision and immediately adjust the driving direction.
    private float aiIntervalTimer;
    private float dis;

    #endregion

    #region Detect turn direction and change 
    private bool isTurn;
    #endregion

    #region EnemyAI_FindPlayer
    [Header("EnemyAI_FindPlayer")]
    private Transform player;
    /// <summary>
    /// Strategy picked in Start: 0 hunts the nearest collider ahead through CheckFollowUp, while 1
    /// or 2 steer toward the player through TurnPlayer.
    /// </summary>
    private int EnemyAIWay;
    private Transform skid2;
    private Transform skid3;
    #endregion

    #region deal with some exceptions 
    /// <summary>
    /// isJmp is true while LeaveJmp is reversing out of a stall, and it blocks obstacle scans for
    /// that time.
    /// </summary>
    private bool isJmp;
    private float jmpTimer;
    #endregion

    #region Find Player
    private bool isFindPlayer;

    #endregion

    #endregion
    #region public function

    // Start is called before the first frame update
    private void Start()
    {

        // Every direct child of trailFire and addOilFire is expected to carry a ParticleSystem,
        // since later loops use each entry without checks.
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

        m_WheelMeshLocalRotations = new Quaternion[4];


        for (int i = 0; i < 4; i++)
        {
            m_WheelMeshLocalRotations[i] = m_WheelMeshes[i].transform.localRotation;
        }

        // Sets the centre of mass on the rigidbody that wheel 0 is attached to; the offset is in
        // that body's local space.
        m_WheelColliders[0].attachedRigidbody.centerOfMass = m_CentreOfMassOffset;

        m_MaxHandbrakeTorque = float.MaxValue;

        m_Rigidbody = GetComponent<Rigidbody>();
        // Starting torque with traction control already taken off; AdjustTorque can later raise it
        // back to the full value.
        m_CurrentTorque = m_FullTorqueOverAllWheels - (m_TractionControl * m_FullTorqueOverAllWheels);

        // Base size and lifetime of each trail particle, which TrailFire scales by speed each
        // frame; the base colour is recorded as white.
        m_OriginalStartSize = new float[particle.Length];
        m_OriginalLifetime = new float[particle.Length];
        m_OriginalStartColor = new Color[particle.Length];

        for (int i = 0; i < particle.Length; i++)
        {
            m_OriginalStartSize[i] = particle[i].main.startSize.constant;
            m_OriginalLifetime[i] = particle[i].main.startLifetime.constant;
            m_OriginalStartColor[i] = Color.white;
        }
        colSize = transform.GetComponent<BoxCollider>().size;

        skid2 = m_WheelColliders[2].GetComponentInChildren<TrailRenderer>().transform;
        skid3 = m_WheelColliders[3].GetComponentInChildren<TrailRenderer>().transform;

        // Random.Range with ints excludes the upper bound, so the result is 0, 1 or 2; without a
        // Player-tagged object it is forced to 0, so TurnPlayer is never reached with a null
        // player.
        EnemyAIWay = Random.Range(0, 3);
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;

        }
        else
        {
            EnemyAIWay = 0;
        }
    }

    // Update is called once per frame
    private void Update()
    {

        #region Start real-time detection coroutine to detect forward direction
        if (!isCheckAI)
        {
            // Counts toward re-enabling the forward scan 0.5 s after the last one.
            aiIntervalTimer += Time.deltaTime;
            if (aiIntervalTimer >= 0.5f)
            {
                isCheckAI = true;
                aiIntervalTimer = 0;
            }
        }
        #endregion
        #region  Processing exception
        // Stall check: below 0.5 km/h for more than a second, LeaveJmp reverses for 4 s, and isJmp
        // stops scans from cancelling that; any faster frame resets the count.
        if (CurrentSpeed < 0.5f)
        {
            jmpTimer += Time.deltaTime;
            if (jmpTimer > 1f)
            {
                isJmp = true;
                StartCoroutine(LeaveJmp(4f));
                jmpTimer = 0;
            }

        }
        else
        {
            jmpTimer = 0f;
        }
        #endregion

        #region If there is no obstruction in front, it will enter the tracking mechanism, otherwise it will enter the real-time detection mechanism.
        if (isCheckAI && !isJmp)
        {
            EludeBarrierAI();
        }
        #endregion

        #region Start offensive logic
        // Only strategy 0 hunts for targets; isFollowUp keeps this from starting a new coroutine
        // every frame.
        if (isFollowUp && EnemyAIWay == 0)
        {            //Open a new coroutine prevent too many coroutines from causing memory overloading
            StartCoroutine(CheckFollowUp(1f));
        }
        #endregion
        #region turning to the target
        // Turn and TurnPlayer rotate the transform directly, at up to Time.deltaTime radians per
        // frame, which is about 57 degrees per second.
        if (isTurn)
        {
            Turn();
        }
        #endregion

        #region Find the player and drive towards him
        if (isFindPlayer && EnemyAIWay != 0)
        {
            TurnPlayer();
        }
        #endregion

        #region driving car
        // Because v is passed twice, v = −1 means no throttle and full footbrake; for example,
        // Move(0, −1, −1, 0) gives accel 0 and footbrake 1.
        Move(h, v, v, handbrake);
        #endregion
    }
    #endregion
    #region EnemyAI
    #region walk straight until encounter obstacles

    private void EludeBarrierAI()
    {
        // Clearing the flag starts the 0.5 s cooldown in Update; the collider results are reset so
        // a clear scan leaves both null.
        isCheckAI = false;
        colBarrier = null;
        colWall = null;
        // Speed in m/s; at a standstill the rays have zero length and detect nothing, so the stall
        // check in Update is what gets the car moving then.
        float _vt = m_Rigidbody.velocity.magnitude;
        RaycastHit hit;
        // Rays are cast in rayPoints order and the first hit wins; dis is measured from the car's
        // pivot, not from the ray origin.
        for (int i = 0; i < rayPoints.Length; i++)//用数组赋值遍历
        {
            // The ray reaches 1.2 seconds of travel. At 20 m/s it is 24 m long; a hit closer than
            // 16.7 m (speed / 1.2) triggers WayOne with the handbrake, and 16.7 to 24 m triggers
            // WayTwo.
            if (Physics.Raycast(new Ray(rayPoints[i].transform.position, transform.forward), out hit, _vt * 1.2f, maskEludeBarrier))
            {
                colBarrier = hit.collider;
                dis = Vector3.Distance(hit.point, transform.position);
                break;
            }
        }
        //This if statement is used to detect whether there is any object with a collider in front of it.
        //If there is no object, then the statement will be executed.
        if (colBarrier == null)
        {
            // A clear path restores full throttle and lets TurnPlayer steer again.
            v = 1;
            if (!isFindPlayer)
            {
                isFindPlayer = true;
            }
        }
        else
        {
            // Any obstacle stops both homing behaviours until a later scan finds the way clear.
            isFindPlayer = false;
            isTurn = false;
            //colBarrier!=null
            if (colBarrier.CompareTag("Barrier"))
            {
                if (dis < _vt / 1.2f)
                    StartCoroutine(WayOne(Random.Range(0.5f, 0.8f)));
                else if (dis < _vt * 1.2f)
                    StartCoroutine(WayTwo(Random.Range(0.5f, 0.8f)));
            }
            else if (colBarrier.CompareTag("Wall"))
            {
                // For walls, probe the right-forward diagonal first and then the left-forward one,
                // to find which side is blocked.
                RaycastHit hit1;
                int j = 0;
                for (; j < 2; j++)
                {
                    Vector3 _dir;
                    if (j == 0)
                    {
                        _dir = (transform.right + transform.forward).normalized;
                    }
                    else
                    {
                        _dir = (-transform.right + transform.forward).normalized;
                    }
                    if (Physics.Raycast(new Ray(transform.position, _dir), out hit1, _vt * 1.2f, maskEludeBarrier))
                    {
                        colWall = hit1.collider;
                        break;
                    }
                }
                // Neither diagonal blocked: react as for a barrier, with close hits handbraking in
                // WayOne and farther hits steering in WayTwo.
                if (colWall == null)
                {
                    if (dis < _vt / 1.2f)
                        StartCoroutine(WayOne(Random.Range(0.5f, 0.8f)));
                    else if (dis < _vt * 1.2f)
                        StartCoroutine(WayTwo(Random.Range(0.5f, 0.8f)));
                }
                else
                {
                    // j stays at the index of the blocked diagonal: j = 0 (right side blocked)
                    // makes WallTurn steer left, and j = 1 makes it steer right.
                    if (colWall != null && j == 0)
                    {
                        StartCoroutine(WallTurn(Random.Range(0.5f, 0.8f), j));
                    }
                    else if (colWall != null)
                    {
                        StartCoroutine(WallTurn(Random.Range(0.5f, 0.8f), j));
                    }
                }
            }
        }
    }

    #region side step
    /// <summary>
    /// Close avoidance: reverse with the handbrake, keeping any steer already set or picking a
    /// random side, then after the delay drive straight with the handbrake released.
    /// </summary>
    private IEnumerator WayOne(float timer)
    {
        v = -1f;
        if (h == 0)
        {
            h = Random.Range(0, 2) == 0 ? -1 : 1;
        }
        handbrake = 1;
        yield return new WaitForSeconds(timer);
        v = 1f;
        h = 0;
        handbrake = 0;
    }

    /// <summary>
    /// Farther avoidance: always picks a new random side and leaves the handbrake as it is.
    /// </summary>
    private IEnumerator WayTwo(float timer)
    {
        v = -1f;
        h = Random.Range(0, 2) == 0 ? -1 : 1;
        yield return new WaitForSeconds(timer);
        v = 1f;
        h = 0;
    }
    #endregion
    #region exception handling

    /// <summary>
    /// dirNum 0 gives h −1 and any other value gives +1; the handbrake is held until the timer
    /// ends.
    /// </summary>
    private IEnumerator WallTurn(float timer, int dirNum)
    {
        v = -1f;
        h = (dirNum == 0 ? -1 : 1);
        handbrake = 1;
        yield return new WaitForSeconds(timer);
        v = 1f;
        h = 0;
        handbrake = 0;

    }

    /// <summary>
    /// Reverses for the full timer without changing h, then clears isJmp so scans resume.
    /// </summary>
    private IEnumerator LeaveJmp(float timer)
    {
        v = -1f;
        yield return new WaitForSeconds(timer);
        v = 1f;
        isJmp = false;

    }
    #endregion
    #region Detect targets and move toward targets

    /// <summary>
    /// The search runs at once, then the flag stays down for timer seconds so Update cannot start
    /// another coroutine in the meantime.
    /// </summary>
    private IEnumerator CheckFollowUp(float timer)
    {
        isFollowUp = false;
        FollowUpEnemy(60f);
        yield return new WaitForSeconds(timer);
        isFollowUp = true;
    }

    /// <summary>
    /// Runs only while the last scan found nothing, and keeps any target it already has rather than
    /// searching again.
    /// </summary>
    private void FollowUpEnemy(float checkRadius)
    {
        if (colBarrier == null && colWall == null)
        {
            if (target == null)
            {
                Collider[] enemyColliderArray = Physics.OverlapSphere(transform.position, checkRadius, maskFollowUp);
                targetsList.Clear();
                for (int i = 0; i < enemyColliderArray.Length; i++)
                {
                    // Keeps only other colliders strictly in front, meaning a positive dot product
                    // with forward.
                    if (!(enemyColliderArray[i] == transform.GetComponent<Collider>()) && Vector3.Dot(transform.forward, enemyColliderArray[i].transform.position - transform.position) > 0)
                    {
                        targetsList.Add(enemyColliderArray[i]);
                    }
                }
                if (targetsList.Count != 0)
                {
                    // Linear pass keeping the closest candidate, with the first entry as the
                    // starting best.
                    target = targetsList[0];
                    if (targetsList.Count > 1 && target)
                    {
                        float _dis = Vector3.Distance(transform.position, targetsList[0].transform.position);
                        for (int i = 1; i < targetsList.Count; i++)
                        {
                            if (targetsList[i] == null)
                                continue;
                            else
                            {
                                float d = Vector3.Distance(transform.position, targetsList[i].transform.position);
                                if (d < _dis)
                                {
                                    _dis = d;
                                    target = targetsList[i];
                                }

                            }

                        }
                    }
                }
            }
            if (target != null)
            {
                // A target beyond 50 m is dropped and the boost turned off; a collider found at 55
                // m by the 60 m sphere is dropped in the same call, so in effect targets are taken
                // only within 50 m.
                if (Vector3.Distance(transform.position, target.transform.position) > 50)
                {
                    isTurn = false;
                    target = null;
                    isCloseOil = true;
                    isAddOil = false;
                    return;
                }
                isTurn = true;
            }
        }
    }
    #endregion

    #region Turning towards target

    private void Turn()
    {
        if (target == null)
            return;

        // Homing counts as boosting: AddOil speeds the car up while isAddOil is true.
        isCloseOil = false;
        isAddOil = true;

        if (target != null)
        {
            ///Rotate with the target
            Vector3 newDir = Vector3.RotateTowards(transform.forward, target.transform.position - transform.position, Time.deltaTime, 0);
            transform.rotation = Quaternion.LookRotation(newDir);
        }
    }
    #endregion

    #region Turn towards the idependent player

    private void TurnPlayer()
    {

        isCloseOil = false;
        isAddOil = true;

        ///Rotate with the target
        Vector3 newDir = Vector3.RotateTowards(transform.forward, player.position - transform.position, Time.deltaTime, 0.0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }
    #endregion
    #region skid reverse

    private void Skid(int angle, float smooth)
    {
        // Moves the euler angles a fraction deltaTime × smooth toward a yaw offset; with smooth 5
        // at 60 fps, about 8 percent of 20 degrees, roughly 1.7 degrees, per frame.
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles,
              new Vector3(transform.eulerAngles.x, transform.eulerAngles.y + angle, transform.eulerAngles.z), Time.deltaTime * smooth);
    }
    #endregion 

    #region trail fire
    private void TrailFire()
    {
        // Scale is speed / 80 up to 1; at 40 km/h it is 0.5, halving lifetime and size and giving
        // a colour of white × 0.5, which also halves the alpha.
        float particleSize = (CurrentSpeed > 80) ? 1 : CurrentSpeed / 80;

        for (int i = 0; i < particle.Length; ++i)
        {
            var main = particle[i].main;

            main.startLifetime = m_OriginalLifetime[i] * particleSize;
            main.startSize = m_OriginalStartSize[i] * particleSize;

            main.startColor = m_OriginalStartColor[i] * particleSize;
        }
    }
    #endregion

    #region Handle oil smear

    private void AddOil(float handbrake)
    {
        // The boost runs only while homing and with the handbrake released; the colour moves
        // halfway toward its goal each frame, so it settles within a few frames.
        if (isAddOil && handbrake < 0.1f)
        {
            if (CurrentSpeed >= 100f && isController)
            {

                for (int i = 0; i < addOilParticles.Length; i++)
                {

                    var main = addOilParticles[i].main;

                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, Color.white, 0.5f);

                }
            }
            else
            {
                for (int i = 0; i < addOilParticles.Length; i++)
                {

                    var main = addOilParticles[i].main;

                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);

                }
            }
            if (isController)
                m_Rigidbody.velocity += (Time.deltaTime * 80f / 3) * transform.forward;


        }
        else
        {
            // Fades the oil toward minColor when a target was dropped or the handbrake is held.
            if (isCloseOil || handbrake > 0.1f)
            {
                for (int i = 0; i < addOilParticles.Length; i++)
                {
                    var main = addOilParticles[i].main;

                    main.startColor = Color.Lerp(addOilParticles[i].main.startColor.color, minColor, 0.5f);
                }
            }
        }
    }


    #endregion
    private static float CurveFactor(float factor)
    {
        // Ease-out curve: 0 maps to 0, 0.5 to 0.75 and 1 to 1.
        return 1 - (1 - factor) * (1 - factor);

    }


    #region determine handbraker color

    private void HandBrakeCtl(float handbrake)
    {

        #region Handbrake when turning

        if (handbrake > 0f)
        {
            var hbTorque = handbrake * m_MaxHandbrakeTorque;

            // ApplyDrive runs earlier in Move and may have set brakeTorque on all wheels, so this
            // overrides the rear pair only.
            m_WheelColliders[2].brakeTorque = hbTorque;
            m_WheelColliders[3].brakeTorque = hbTorque;

            carLight.SetColor("_EmissionColor", new Color(80f / 255f, 0f / 255f, 0f / 255f, 1f));
            // The yaw skid follows the steering sign and needs at least 5 km/h; straight-line
            // handbraking only slows the car.
            if (m_SteerAngle < 0 && CurrentSpeed >= 5f)
            {
                Skid(-20, 5.0f);
            }
            else if (m_SteerAngle > 0 && CurrentSpeed >= 5f)
            {
                Skid(20, 5.0f);
            }

            // Bleeds off deltaTime / 2 of the velocity each frame, about 0.8 percent at 60 fps, on
            // top of the wheel braking.
            m_Rigidbody.velocity = Vector3.Lerp(m_Rigidbody.velocity, Vector3.zero, Time.deltaTime / 2);

            isHandBack = true;
        }
        else
        {
            if (isHandBack)
            {

                // All four wheels are cleared here, including any brake torque ApplyDrive left on
                // the front pair.
                m_WheelColliders[0].brakeTorque = 0;
                m_WheelColliders[1].brakeTorque = 0;

                m_WheelColliders[2].brakeTorque = 0;
                m_WheelColliders[3].brakeTorque = 0;
                carLight.SetColor("_EmissionColor", new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f));

                isHandBack = false;
            }
        }
        #endregion
    }
    #endregion
    #region create skid

    public void CreatSkid()
    {
        // Acts only after SteerHelper flags a change in grounded state: trails are shown while
        // grounded and hidden while any wheel is airborne.
        if (isCreateSkid)
        {
            if (isController)
            {
                //Show trace
                skid2.gameObject.SetActive(true);
                skid3.gameObject.SetActive(true);
            }
            else
            {
                //Hide trace
                skid2.gameObject.SetActive(false);
                skid3.gameObject.SetActive(false);
            }
            isCreateSkid = false;

        }
    }
    #endregion

    #region Drive the car according to the value assigned by the player
    public void Move(float steering, float accel, float footbrake, float handbrake)
    {
        #region Update the wheel for driving feel 
        for (int i = 0; i < 4; i++)
        {
            Quaternion quat;
            Vector3 position;
            // Wheel meshes copy the collider world pose each frame, so they show suspension travel
            // and spin.
            m_WheelColliders[i].GetWorldPose(out position, out quat);
            m_WheelMeshes[i].transform.position = position;
            m_WheelMeshes[i].transform.rotation = quat;
        }
        #endregion

        steering = Mathf.Clamp(steering, -1, 1);
        AccelInput = accel = Mathf.Clamp(accel, 0, 1);
        // Only the negative part of footbrake counts and it is flipped to positive; −1 becomes 1,
        // and any positive value becomes 0.
        BrakeInput = footbrake = -1 * Mathf.Clamp(footbrake, -1, 0);
        handbrake = Mathf.Clamp(handbrake, 0, 1);

        //Set the steer on the front wheels.
        //Assuming that wheels 0 and 1 are the front wheels.

        m_SteerAngle = steering * m_MaximumSteerAngle;
        m_WheelColliders[0].steerAngle = m_SteerAngle;
        m_WheelColliders[1].steerAngle = m_SteerAngle;


        // SteerHelper runs first so that the grounded flag it updates is current for AddOil and
        // CreatSkid later in this frame.
        SteerHelper();
        ApplyDrive(accel, footbrake);
        CapSpeed();

        //Handbrake
        HandBrakeCtl(handbrake);

        if (CurrentSpeed > 0)
        {
            TrailFire();
        }

        AddOil(handbrake);
        AddDownForce();
        TractionControl();

        #region Create skid follow

        CreatSkid();

        #endregion
    }

    #endregion

    #region Throttle
    private void CapSpeed()
    {
        float speed = m_Rigidbody.velocity.magnitude;
        switch (m_SpeedType)
        {
            case SpeedType.MPH:

                // Converts m/s to the chosen unit before comparing; in KPH with top speed 200, 60
                // m/s (216 km/h) is scaled down to 55.6 m/s in the same direction.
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
    #endregion

    #region Apply brake
    private void ApplyDrive(float accel, float footbrake)
    {
        float thrustTorque;

        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                // Torque is split evenly over the driven wheels, a quarter each for four-wheel
                // drive and half each for two.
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
            // Above 5 km/h and moving within 50 degrees of forward, footbrake brakes every wheel;
            // otherwise a positive footbrake clears the brakes and drives all four wheels
            // backward, even on two-wheel-drive cars. At 30 km/h with v −1 the car brakes until it
            // drops to 5 km/h, then reverses.
            if (CurrentSpeed > 5 && Vector3.Angle(transform.forward, m_Rigidbody.velocity) < 50f)
            {
                m_WheelColliders[i].brakeTorque = m_BrakeTorque * footbrake;
            }
            else if (footbrake > 0)
            {
                m_WheelColliders[i].brakeTorque = 0f;
                m_WheelColliders[i].motorTorque = -m_ReverseTorque * footbrake;
            }
        }
    }
    #endregion

    #region Rotate the car
    private void SteerHelper()
    {
        for (int i = 0; i < 4; i++)
        {
            WheelHit wheelhit;
            m_WheelColliders[i].GetGroundHit(out wheelhit);
            // A zero ground normal means the wheel is airborne: the car is marked uncontrolled and
            // the method returns, skipping velocity alignment and the m_OldRotation update.
            if (wheelhit.normal == Vector3.zero)
            {
                if (isController == true)
                {
                    isController = false;
                    isCreateSkid = true;
                }

                return;
            }
            else if (!isController)
            {
                isController = true;
                isCreateSkid = true;
            }
        }

        // this if is needed to avoid gimbal lock problems that will make the car suddenly shift direction
        if (Mathf.Abs(m_OldRotation - transform.eulerAngles.y) < 15f)
        {
            // Turns the velocity by part of this frame's yaw change; with a 4 degree turn and
            // helper 0.5 the velocity rotates 2 degrees.
            var turnadjust = (transform.eulerAngles.y - m_OldRotation) * m_SteerHelper;
            Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
            m_Rigidbody.velocity = velRotation * m_Rigidbody.velocity;
        }
        m_OldRotation = transform.eulerAngles.y;
    }
    #endregion

    #region Pressure
    private void AddDownForce()
    {
        // For example, m_Downforce 100 at 20 m/s pushes down with 100 × 5 × 20 = 10000 N.
        m_WheelColliders[0].attachedRigidbody.AddForce(-Vector3.up * m_Downforce * 5f *
                                                     m_WheelColliders[0].attachedRigidbody.velocity.magnitude);
    }
    #endregion

    #region Corner earthquake
    // this is used to add more grip in relation to speed
    private void TractionControl()
    {
        // Each driven wheel adjusts the shared torque once, so with four-wheel drive it can move
        // by four steps per frame.
        WheelHit wheelHit;
        switch (m_CarDriveType)
        {
            case CarDriveType.FourWheelDrive:
                // loop through all wheels
                for (int i = 0; i < 4; i++)
                {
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
        // Cuts torque while slip is at or above the limit and the torque is not negative,
        // otherwise restores it up to the full value; with m_TractionControl 0 neither branch
        // changes anything.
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
    #endregion
}
#endregion
