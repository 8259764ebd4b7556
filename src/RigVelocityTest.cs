using UnityEngine;

public class RigVelocityTest : MonoBehaviour
{
    private Rigidbody rig;

    // Start is called before the first frame update
    void Start()
    {
        rig = transform.GetComponent<Rigidbody>();
        // A single push of 0.1 units per second along world X; nothing keeps it up afterwards.
        rig.velocity = Vector3.right * 0.1f;      
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
