/*
 * A brake button whose handleBack field reads 1 while pressed and 0 when released, exposed through
 * a static instance set in Awake. Pressing tints the button amber and releasing restores white.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShaChe : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public static ShaChe instance;

    public float handleBack;



    private Color downColor;
    private Color upColor;
    Image image;
    private void Awake()
    {
        instance = this;


    }
    private void Start()
    {
        // Dividing by 255f maps byte channel values to Unity's 0 to 1 range, giving (1, 0.765, 0,
        // 1).
        downColor = new Color(255/255f, 195/255f, 0/255f, 255/255f);
        upColor = new Color(255/255f, 255/255f, 255/255f, 255/255f);
        image = GetComponent<Image>();

    }
    public void OnPointerDown(PointerEventData eventData)
    {

        handleBack = 1;
        image.color = downColor;
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        handleBack = 0;
        image.color = upColor;


    }


}
