/*
 * Pooled object that, once spawned, sends itself back to the object pool after destoryTimer
 * seconds through a delayed Invoke.
 */
using UnityEngine;

public class BloodReusable : ReusableObject
{
    public float destoryTimer = 0.01f;

    // Start is called before the first frame update
    void Start()
    {
    }

    public override void Spawn()
    {
        Invoke("DelayDestroy", destoryTimer);
    }

    public override void UnSpawn()
    {
        
    }

    void DelayDestroy()
    {
        MonoSingleton<ObjectPoolController>.Instance.UnSpawn(gameObject);
    }
}
