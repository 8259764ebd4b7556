/*
 * These are collision helpers for cars, shared through one MonoSingleton instance. On trigger
 * entry, each car's current speed is stored in colliderSpeed on its EnemyCar or CarController. A
 * heavy, non-player, non-boss body may also have its mass cut by a factor of 20 and be recorded in
 * reducedRigs. Trigger exit multiplies the mass back only for recorded bodies. On collision entry,
 * the stored speeds are compared: the faster or equal side pushes the other and plays a crash
 * sound, and the slower side loses HP. Both collision entry and stay spawn a pooled spark effect
 * at the first contact point under poolNote.
 */
using System.Collections.Generic;
using UnityEngine;
public class ToolCtl : MonoSingleton<ToolCtl>
{
    // Bodies whose mass was cut on trigger entry, so that only they are restored on exit.
    private readonly HashSet<Rigidbody> reducedRigs = new HashSet<Rigidbody>();
    public void CreatHuoHua(Collision collision,Transform poolNote)
    {
        // Only the first contact point places the spark.
        ContactPoint theContact = collision.GetContact(0);
        var obj=MonoSingleton<ObjectPoolController>.Instance.Spawn("FPX/huohuaEffect");
        obj.transform.SetParent(poolNote);
        obj.transform.position= theContact.point;
        obj.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// 小车与小车碰撞
    /// </summary>
    public void CarEachCollisionEnter(Collision collision,Rigidbody otherRig,Rigidbody selfRig,Transform poolNote)
    {
        //火花特效  所有的车通用
        CreatHuoHua(collision,poolNote);
        #region
        // Speeds default to 0, so a body without a matching tag and script counts as not moving in
        // the comparison.
        float colliderSpeedA = 0;
        float colliderSpeedB = 0;
        // The spark has already been spawned by this point, so it still appears when a rigidbody
        // is missing.
        if (selfRig == null || otherRig == null)
        {
            return;
        }

        if (selfRig.CompareTag("Enemy") && selfRig.GetComponent<EnemyCar>() != null)
        {
            colliderSpeedA = selfRig.GetComponent<EnemyCar>().colliderSpeed;
        }
        else if (selfRig.CompareTag("Player") && selfRig.GetComponent<CarController>() != null)
        {
            colliderSpeedA = selfRig.GetComponent<CarController>().colliderSpeed;
        }

        if (otherRig.CompareTag("Player") && otherRig.GetComponent<CarController>() != null)
        {
            colliderSpeedB = otherRig.GetComponent<CarController>().colliderSpeed;
        }
        else if (otherRig.CompareTag("Enemy") && otherRig.GetComponent<EnemyCar>() != null)
        {
            colliderSpeedB = otherRig.GetComponent<EnemyCar>().colliderSpeed;
        }

        // Ties go to self, so 10 against 10 pushes the other car.
        if (colliderSpeedA >= colliderSpeedB)
        {
            var dir =( otherRig.position - selfRig.position);
            // Scaling the offset to length 20 before adding Vector3.up tilts the push slightly
            // upward. For a level offset that tilt is atan(1/20), about 2.9 degrees.
            dir = dir.normalized *20+ Vector3.up;
            var dirNormalized = dir.normalized;
            if (otherRig.name!= "boss")
            {
                // The force scales with the stored speed: a colliderSpeed of 5 gives a push of
                // 15000 along that direction. A body named boss is never pushed.
                otherRig.AddForce(dirNormalized * 3000*colliderSpeedA);
            }
                    
                    
            // The crash sound is skipped only when both cars are enemies.
            if (!(selfRig.CompareTag("Enemy")&& otherRig.CompareTag("Enemy")))
            {
                var _obj = MonoSingleton<ObjectPoolController>.Instance.Spawn("Audios/ZhuangJiObj");
                _obj.transform.SetParent(poolNote);
                _obj.transform.position = otherRig.transform.position;
            }
        }
        else
        {
            // The slower car takes damage. An enemy struck by an enemy loses 1 HP, an enemy struck
            // by the player loses the player's atk, and a slower player loses 1 HP through
            // CarUseControl.
            if (selfRig.CompareTag("Enemy") && selfRig.GetComponent<EnemyCar>() != null&& otherRig.CompareTag("Enemy"))
            {
                selfRig.GetComponent<EnemyCar>().ReduceHp(1);
            }
            if (selfRig.CompareTag("Enemy") && selfRig.GetComponent<EnemyCar>() != null && otherRig.CompareTag("Player"))
            {
                selfRig.GetComponent<EnemyCar>().ReduceHp(otherRig.GetComponent<CarController>().atk);
            }
            else if (selfRig.CompareTag("Player") && selfRig.GetComponent<CarUseControl>() != null)
            {
                selfRig.GetComponent<CarUseControl>().ReduceHp(1);
            }
        }
        #endregion
    }
    public void CarEachColliderStay(Collision collision,Transform poolNote)
    {

        // While contact continues, only sparks are spawned; no force or damage is applied.
        CreatHuoHua(collision, poolNote);
    }
    /// <summary>
    /// 小车与小车碰撞
    /// </summary>
    public void CarEachTriggerEnter( Collider other,Rigidbody selfRig, Rigidbody otherRig)
    {
        if (selfRig == null || otherRig == null||other == null)
        {
            return;
        }

        // These speeds are stored so that CarEachCollisionEnter can compare them later. A car
        // skipped here keeps whatever colliderSpeed it last had.
        if (selfRig.CompareTag("Enemy") && selfRig.transform.GetComponent<EnemyCar>() != null)
        {
            selfRig.GetComponent<EnemyCar>().colliderSpeed = selfRig.velocity.magnitude;
        }
        else if (selfRig.CompareTag("Player") && selfRig.transform.GetComponent<CarController>() != null)
        {
            selfRig.GetComponent<CarController>().colliderSpeed = selfRig.velocity.magnitude;
        }

        // The other car's tag and components are read from its Collider, but its speed comes from
        // otherRig.
        if (other.CompareTag("Enemy") && other.GetComponent<EnemyCar>() != null)
        {
            other.GetComponent<EnemyCar>().colliderSpeed = otherRig.velocity.magnitude;
        }
        else if (other.CompareTag("Player") && other.GetComponent<CarController>() != null)
        {
            other.GetComponent<CarController>().colliderSpeed = otherRig.velocity.magnitude;
        }


        // For example, a mass of 1000 becomes 50. Because 50 is below 500, a second entry does not
        // cut the body again unless its full mass exceeds 10000.
        if (selfRig.velocity.magnitude >= otherRig.velocity.magnitude && (!otherRig.CompareTag("Player")&& otherRig.mass > 500&&otherRig.transform.name!= "boss"))
        {
            otherRig.mass = Mathf.Round(otherRig.mass / 20);
            // Adding a body that is already in the set leaves the set unchanged.
            reducedRigs.Add(otherRig);
        }
    }
    public void CarEachTriggerExit(Collider other, Rigidbody selfRig, Rigidbody otherRig)
    {
        // Restores mass cut on trigger entry: 50 back to 1000. Only a body cut on entry is
        // restored, so one whose own mass is under 500 keeps it.
        if (otherRig && reducedRigs.Remove(otherRig))
        {
            otherRig.mass = Mathf.Round(otherRig.mass *20);
        }
        // reducedRigs is shared by all cars, so self is checked as well. It may have been cut as
        // otherRig in another car's call.
        if (selfRig && reducedRigs.Remove(selfRig))
        {
            selfRig.mass = Mathf.Round(selfRig.mass * 20);
        }
    }
}
