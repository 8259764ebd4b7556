/*
 * Sets a target frame rate of 60 and, every half second, shows the reciprocal of the last frame's
 * delta time: for example, 0.02 seconds shows 50.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Text fps;
    int count;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        while (true)
        {
            count = (int)(1f / Time.deltaTime);
            fps.text = count.ToString();
            yield return new WaitForSeconds(0.5f);
        }       
    }
}
