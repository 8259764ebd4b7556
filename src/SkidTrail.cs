/*
 * Destroys this trail m_PersistTime seconds after it is detached, checked every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkidTrail : MonoBehaviour
{
    [SerializeField]
    private float m_PersistTime;
    private float destoryTimer = 0.5f;
    private float timer = 0;
    private bool isTime = false;

    private IEnumerator Start()
    {
        while (true)
        {
            yield return null;



            // A missing grandparent means the trail's parent has been unparented, so the destroy
            // timer starts then.
            if (transform.parent.parent == null)
            {

                Destroy(gameObject, m_PersistTime);
            }
        }
    }
}
