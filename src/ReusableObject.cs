/*
 * Abstract pooled component; subclasses define what happens on spawn and unspawn.
 */
using UnityEngine;

public abstract class ReusableObject : MonoBehaviour,IReusable
{
    public abstract void Spawn();
    public abstract void UnSpawn();
}
