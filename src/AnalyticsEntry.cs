/*
 * Starts the analytics module with logging on when the scene begins, then draws three
 * immediate-mode buttons that each load a scene by name: two demos or the menu.
 */
using UnityEngine;
using Umeng;

public class AnalyticsEntry : MonoBehaviour
{
    void Start()
    {
        Analytics.Start();
        Analytics.SetLogEnabled(true);
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "Dplus"))
        {
            Application.LoadLevel("Dplus");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "Game"))
        {
            Application.LoadLevel("Game");
        }

        if (GUI.Button(new Rect(150, 500, 500, 100), "back"))
        {
            Application.LoadLevel("UmengDemo");
        }

    }

}
