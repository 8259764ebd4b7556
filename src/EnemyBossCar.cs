/*
 * Tracks one car's hit points and destroys it once they reach zero. On death it spawns a pooled
 * wreck named after the object and an explosion, and broadcasts a kill event, plus a score event
 * when the last car it collided with is tagged Player. Contacts with other cars are passed to
 * ToolCtl. Two paths deal 99 damage: hitting a wall while flagged from a sideways or backward
 * contact, and landing on a Ground trigger after rising above height 5 while off it.
 */
using UnityEngine;

public class EnemyBossCar : MonoBehaviour
{
    public int HP;
    private Rigidbody m_Rigidbody;
    private float useTriggerTimer;//维持碰撞
    public Transform playerScroe;//增加玩家分数
    private bool isDie;
    private float huoHuaDuration;//火花持续时间
    [HideInInspector] public float colliderSpeed;//碰撞速度

    public bool startCaculate;//开始计算离开场景
    public bool isAutoDie;//进入场景
    private float heightAutoDie = 5f;//离开场地后死去
    private Transform poolNote;
    private bool isDieTwoWay;

    // Start is called before the first frame update
    void Start()
    {
        m_Rigidbody = transform.GetComponent<Rigidbody>();
        poolNote = GameObject.FindGameObjectWithTag("PoolNote").transform;
    }

    // Update is called once per frame
    void Update()
    {
        DieLater();
        AutoDie();
    }

    /// <summary>
    /// 死亡
    /// </summary>
    private void DieLater()
    {
        // isDie and the Destroy call make the death effects run once.
        if (HP <= 0 && !isDie)
        {
            //生成损坏车体
            GameObject wreck = ObjectPoolController.Instance.Spawn("Enemy/" + transform.name + "_Destroyed");
            // Pooled objects are parented under the node found by the PoolNote tag in Start.
            wreck.transform.SetParent(poolNote);
            wreck.transform.position = transform.position;
            wreck.transform.rotation = transform.rotation;

            GameObject explosion = ObjectPoolController.Instance.Spawn("FPX/Explosion_Large");
            explosion.transform.SetParent(poolNote);
            explosion.transform.position = transform.position;

            //玩家加分
            EventCenter.Broadcast(EType.AddOneEnemy);
            // playerScroe holds whichever Player or Enemy car was hit last.
            if (playerScroe && playerScroe.CompareTag("Player"))
            {
                EventCenter.Broadcast(EType.AddScore);
            }

            isDie = true;


            Destroy(gameObject);
        }
    }

    #region 扣血
    public void ReduceHp(int reduceHp)
    {
        // Damage is ignored once HP is already zero or below.
        if (HP <= 0) return;

        HP -= reduceHp;
    }

    #endregion
    #region 碰撞事件

    private void OnCollisionEnter(Collision collision)//进入碰撞
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            playerScroe = collision.transform;
            ToolCtl.Instance.CarEachCollisionEnter(collision, collision.rigidbody, m_Rigidbody, poolNote);
        }

        if (collision.transform.CompareTag("Wall"))
        {
            if (isDieTwoWay)
            {
                ReduceHp(99);
            }
        }
    }

    private void OnCollisionStay(Collision collision) //保持碰撞
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            if (m_Rigidbody.velocity.magnitude > 3f)
            {
                ToolCtl.Instance.CarEachColliderStay(collision, poolNote);
            }

            //正向碰撞
            if (Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized) <= 0.17f && !isDieTwoWay)
            {
                // A dot of 0.17 or less means the velocity is at least about 80° off facing, such
                // as being pushed sideways or backward; the flag lasts until contact ends.
                isDieTwoWay = true;
            }
        }
    }

    private void OnCollisionExit(Collision collision)//离开碰撞
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            isDieTwoWay = false;
        }
    }

    #endregion
    #region 触发事件

    private void OnTriggerEnter(Collider other)//进入触发器
    {
        if (other.CompareTag("PlayerColCheck") || other.CompareTag("EnemyColCheck"))
        {
            var otherRig = other.transform.parent.GetComponent<Rigidbody>();// 碰到的那辆车
            ToolCtl.Instance.CarEachTriggerEnter(other, m_Rigidbody, otherRig);
        }

        if (other.CompareTag("Ground"))
        {
            if (isAutoDie)
            {
                ReduceHp(99);
                isAutoDie = false;
            }
            // Landing on Ground stops the height check.
            startCaculate = false;
        }
    }

    private void OnTriggerExit(Collider other)//离开触发器
    {
        if (other.CompareTag("PlayerColCheck") || other.CompareTag("EnemyColCheck"))
        {
            var otherRig = other.transform.parent.GetComponent<Rigidbody>();// 碰到的那辆车
            ToolCtl.Instance.CarEachTriggerExit(other, m_Rigidbody, otherRig);
        }

        if (other.CompareTag("Ground"))
        {
            // Leaving the Ground trigger starts the height check in AutoDie.
            startCaculate = true;
        }
    }

    #endregion
    #region 离开场景自动死亡
    private void AutoDie()
    {
        if (startCaculate)
        {
            //离开场地
            if (transform.position.y > heightAutoDie)
            {
                // Example: rising to y = 6 while off the ground sets the flag, and the next Ground
                // trigger entry costs 99 HP.
                isAutoDie = true;
            }
        }
    }

    #endregion
}
