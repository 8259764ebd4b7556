using UnityEngine;

public class DontDestory : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Runs in Start, so the object is kept only for scene loads after that.
        DontDestroyOnLoad(gameObject);
    }
}
