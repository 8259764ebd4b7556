/*
 * Keeps one list of instances per Resources path. Spawn reuses an inactive instance, or
 * instantiates and registers a new one, then activates it and calls Spawn on its IReusable
 * components. UnSpawn calls their UnSpawn and deactivates the object, which makes it free for the
 * next Spawn of that path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：按Resources路径缓存预制体的实例，回收后再次取出复用
/// </summary>
public class ObjectPoolController : MonoSingleton<ObjectPoolController>
{
    private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    //取出一个物体，优先复用已回收的实例
    public GameObject Spawn(string path)
    {
        if (!pools.ContainsKey(path))
        {
            pools[path] = new List<GameObject>();
        }
        List<GameObject> pool = pools[path];
        // Instances destroyed by a scene load are dropped from the pool.
        pool.RemoveAll(g => g == null);
        // An instance counts as free only while it is inactive, so one deactivated by any other
        // code is reused too.
        GameObject go = pool.Find(g => !g.activeSelf);
        if (go == null)
        {
            go = Instantiate(Resources.Load<GameObject>(path));
            pool.Add(go);
        }
        go.SetActive(true);
        foreach (IReusable reusable in go.GetComponents<IReusable>())
        {
            reusable.Spawn();
        }
        return go;
    }

    //回收物体
    public void UnSpawn(GameObject go)
    {
        // An object that never came from the pool is only deactivated here; it is not added to any
        // list.
        foreach (IReusable reusable in go.GetComponents<IReusable>())
        {
            reusable.UnSpawn();
        }
        go.SetActive(false);
    }
}
