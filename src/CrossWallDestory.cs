/*
 * On collision, enemies lose 99 HP and have their name logged, while the player object snaps back
 * to its parent's position.
 */
using UnityEngine;

public class CrossWallDestory : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("Enemy"))
        {
            collision.transform.GetComponent<EnemyCar>().ReduceHp(99);
            Debug.Log(collision.transform.name );
        }
        if (collision.transform.CompareTag("Player"))
        {

            collision.transform.position = collision.transform.parent.position;
        }
    }
}
