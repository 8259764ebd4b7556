/*
 * Feeds the player car each physics step from the joystick, the boost button and the handbrake
 * button, and tracks the player's HP. When HP runs out it hides the car, places a pooled wreck
 * showing the same weapon, spawns an explosion, resets time scale and broadcasts Settlement.
 */
using UnityEngine;

// Require a car controller to be attached
[RequireComponent(typeof (CarController))]
public class CarUseControl : MonoBehaviour {
    private CarController m_Car; // the car controller we want to use
    private Transform poolNote;
    /// <summary>
    /// ReduceHp lowers it; a wall hit from CarController costs 99.
    /// </summary>
    public int HP;
    private void Awake()
    {
        // Set up the reference.
        m_Car = GetComponent<CarController> ();
        poolNote = GameObject.FindGameObjectWithTag("PoolNote").transform;
    }
    public void ReduceHp(int reduceHp)
    {
        HP -= reduceHp;
        EventCenter.Broadcast(EType.ShowPlayerHp);
        if (HP <= 0)
        {
            transform.gameObject.SetActive(false);
            // The pool key comes from this object's name, so the wreck prefab must share it with
            // _Destroyed appended.
            GameObject wreck = MonoSingleton<ObjectPoolController>.Instance.Spawn("Enemy/" + transform.name + "_Destroyed");
            Transform weapons = transform.Find("weapons");
            int weaponsCount = weapons.childCount;
            int havingWeapon = -1;
            // Finds the first active weapon, or -1 for none; the wreck's weapons child needs at
            // least as many children, in the same order.
            for (int i = 0; i < weaponsCount; i++)
            {
                if (weapons.GetChild(i).gameObject.activeSelf)
                {
                    havingWeapon = i;
                    break;
                }
            }
            for (int i = 0; i < weaponsCount; i++)
            {
                wreck.transform.Find("weapons").GetChild(i).gameObject.SetActive(false);
            }
            if (havingWeapon != -1)
            {
                wreck.transform.Find("weapons").GetChild(havingWeapon).gameObject.SetActive(true);
            }
            
            wreck.transform.SetParent(poolNote);
            wreck.transform.position = transform.position;
            wreck.transform.rotation = transform.rotation;

            GameObject explosion = MonoSingleton<ObjectPoolController>.Instance.Spawn("FPX/Explosion_Large");
            explosion.transform.SetParent(poolNote);
            explosion.transform.position = transform.position;
            // Restores normal time in case death falls inside CarController's slow-motion window.
            if (Time.timeScale != 1f)
            {
                Time.timeScale = 1f;
            }
            EventCenter.Broadcast(EType.Settlement);
        }
    }
    private void FixedUpdate()
    {
        float h = HandleController.instance.horizontal;
        float v = HandleController.instance.vertical;
        bool isPressDown = YouMen.instance.isPress;
        bool isPressUp = YouMen.instance.isLoosen;
        float isHandBack = ShaChe.instance.handleBack;

        // Vertical goes in as both accel and footbrake, and Move splits it by sign.
        m_Car.Move (h,v,v, isHandBack,isPressDown,isPressUp);
    }
}
