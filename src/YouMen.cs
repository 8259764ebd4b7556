/*
 * A hold button backed by an energy gauge, reachable through a static instance. Holding drains
 * capacity by one unit per second; releasing refills it toward the starting value at a rate scaled
 * by replyOil, which MuchCar sets per car. The press state is published in isPress and isLoosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class YouMen : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public static YouMen instance;
    private bool isUsed;
    public float capacity = 5;
    private float fallCapacity;
    public float replyOil = 0;


    public bool isPress;
    public bool isLoosen;


    Color downColor;
    Color upColor;
    Image image;
    Image energy;
    private void Awake()
    {
        instance = this;


    }

    void Start()
    {

        downColor = new Color(255 / 255f, 195 / 255f, 0 / 255f, 255 / 255f);
        upColor = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        image = GetComponent<Image>();

        energy = transform.Find("energy").GetComponent<Image>();

        // The Inspector value of capacity at start becomes the full mark that fillAmount and
        // refill are measured against.
        fallCapacity = capacity;
    }

    void Update()
    {
        AddEnergy();
        ReduceEnergy();

    }

    //增加油
    void AddEnergy()
    {
        if (!isUsed)
        {
            // Refilling stops at the starting capacity but may slightly overshoot on the last frame.
            if (capacity < fallCapacity)
            {
                // Refill per second is fallCapacity * replyOil / 100; with capacity 5 and replyOil
                // 20 that is 1 per second, so an empty gauge fills in 5 seconds.
                capacity += Time.deltaTime * fallCapacity * (replyOil / 100);
                energy.fillAmount = capacity / fallCapacity;
            }
        }
    }

    void ReduceEnergy()
    {
        if (isUsed)
        {
            if (capacity > 0)
            {
                // Draining stops once capacity reaches zero even while the button stays held and
                // isUsed stays true.
                capacity -= Time.deltaTime;
                energy.fillAmount = capacity / fallCapacity;
            }
        }

    }



    public void OnPointerDown(PointerEventData eventData)
    {

        // An empty gauge cannot be engaged, though the button still changes colour.
        if (capacity > 0)
        {
            isUsed = true;
            isPress = true;
            isLoosen = false;
        }


        image.color = downColor;



    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isUsed = false;
        isPress = false;
        isLoosen = true;
        image.color = upColor;
    }
}
