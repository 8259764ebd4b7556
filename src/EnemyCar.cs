/*
 * Enemy car that tracks HP, passes car-to-car contacts to ToolCtl and, once HP is gone, replaces
 * itself with a pooled wreck and explosion. Update runs the death check every frame and runs the
 * height check for non-boss cars. Collisions store the last car touched in playerScroe, and that
 * decides whether the kill scores. A non-boss car loses 99 HP when it hits a wall while pressed
 * sideways against another car. It also loses 99 HP when it lands after climbing above
 * heightAutoDie while off the ground.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyCar : MonoBehaviour
{
    public int HP;
    private Rigidbody m_Rigidbody;
    private float useTriggerTimer;
    public Transform playerScroe;
    bool isDie;
    float huoHuaDuration;

    float heightAutoDie = 5f;

    [HideInInspector]
    public float colliderSpeed;
    public bool startCaculate;
    public bool isAutoDie;
    Transform poolNote;

    //判断是不是两侧夹击死亡
    bool isDieTwoWay;

    //判断是不是boss
    public bool isBoss;

    // Start is called before the first frame update
    void Start()
    {
        m_Rigidbody = transform.GetComponent<Rigidbody>();
        poolNote = GameObject.FindGameObjectWithTag("PoolNote").transform;

        RandomEnemyWeapon();
        
    }

    int weaponIndex;

    // Update is called once per frame
    void Update()
    {
        DieLater();

        if (!isBoss)
        {
            AutoDie();
        }       
    }

    public void RandomEnemyWeapon()
    {
        // Integer Range excludes the upper bound, so this picks 0 to 4, one for each weapon child;
        // bosses draw an index but show no weapon.
        weaponIndex = Random.Range(0, 5);

        if (isBoss)
        {
            return;
        }
        transform.Find("weapons").GetChild(weaponIndex).gameObject.SetActive(true);
    }

    void DieLater()
    {
        if(HP <= 0 && !isDie)
        {
            // The wreck prefab is found from this object's name, so a car named car1 spawns
            // Enemy/car1_Destroyed.
            GameObject wreck = MonoSingleton<ObjectPoolController>.Instance.Spawn("Enemy/" + transform.name + "_Destroyed");

            if (!isBoss)
            {
                for(int i = 0; i < 5; i++)
                {
                    // All five weapon slots are turned off first, so a reused wreck shows only
                    // this car's weapon.
                    wreck.transform.Find("weapons").GetChild(i).gameObject.SetActive(false);
                }
                wreck.transform.Find("weapons").GetChild(weaponIndex).gameObject.SetActive(true);               
            }

            wreck.transform.SetParent(poolNote);
            wreck.transform.position = transform.position;
            wreck.transform.rotation = transform.rotation;

            GameObject explosion = MonoSingleton<ObjectPoolController>.Instance.Spawn("FPX/Explosion_Large");
            explosion.transform.SetParent(poolNote);
            explosion.transform.position = transform.position;

            EventCenter.Broadcast(EType.AddOneEnemy);

            // playerScroe holds the last car collided with, so a car pushed by the player and then
            // killed by a wall still scores.
            if (playerScroe && playerScroe.CompareTag("Player"))
            {
                // The flag is cleared on every player kill and set only when this object is named
                // "boss", so AddScore gives the +20 to the boss kill alone; the boss task is
                // marked there on the boss kill itself, so later kills do not lose it.
                if (PlayerInfoUI.isBossDie)
                {
                    PlayerInfoUI.isBossDie = false;
                }

                if (transform.name == "boss")
                {
                    PlayerInfoUI.isBossDie = true;
                }

                EventCenter.Broadcast(EType.AddScore);
            }
            isDie = true;
            Destroy(gameObject);
        }
    }

    public void ReduceHp(int reduceHp)
    {
        // Damage is ignored once HP is gone, but a single hit can still push HP below zero: for
        // example, 30 minus 99 gives -69.
        if (HP <= 0)
        {
            return;
        }
        HP -= reduceHp;
    }

    //碰撞查处减少HP
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            playerScroe = collision.transform;
            MonoSingleton<ToolCtl>.Instance.CarEachCollisionEnter(collision, collision.rigidbody, m_Rigidbody, poolNote);
        }

        if (collision.transform.CompareTag("Wall"))
        {
            // The wall hit only counts while isDieTwoWay holds, and that needs contact with
            // another car that has not yet ended.
            if (isDieTwoWay)
            {
                if (!isBoss)
                {
                    ReduceHp(99);
                }
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            if(m_Rigidbody.velocity.magnitude > 3)
            {
                MonoSingleton<ToolCtl>.Instance.CarEachColliderStay(collision, poolNote);
            }

            //发生碰撞的时候判断与对方的角度，如果只有0.17就开启是夹击死亡，开启后啥时候离开车子碰撞器了就停止
            if (Vector3.Dot(transform.forward, m_Rigidbody.velocity.normalized) <= 0.17f)
            {
                if (!isDieTwoWay)
                {
                    isDieTwoWay = true;
                }
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.transform.CompareTag("Player") || collision.transform.CompareTag("Enemy"))
        {
            isDieTwoWay = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PlayerColCheck") || other.CompareTag("EnemyColCheck"))
        {
            // The check collider must sit on a child of the object that carries the other car's
            // rigidbody.
            Rigidbody otherRig = other.transform.parent.GetComponent<Rigidbody>();
            MonoSingleton<ToolCtl>.Instance.CarEachTriggerEnter(other, m_Rigidbody, otherRig);          
        }

        if (other.CompareTag("Ground"))
        {
            if (isAutoDie)
            {
                // AutoDie sets isAutoDie while the car is airborne, so this fires on the first
                // ground contact after it rises above the height limit.
                ReduceHp(99);
                isAutoDie = false;
            }
            startCaculate = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerColCheck") || other.CompareTag("EnemyColCheck"))
        {
            Rigidbody otherRig = other.transform.parent.GetComponent<Rigidbody>();
            MonoSingleton<ToolCtl>.Instance.CarEachTriggerExit(other, m_Rigidbody, otherRig);
        }

        if (other.CompareTag("Ground"))
        {
            startCaculate = true;
        }
    }

    void AutoDie()
    {
        if (startCaculate)
        {
            if(transform.position.y > heightAutoDie)
            {
                isAutoDie = true;
            }
        }
    }
}
