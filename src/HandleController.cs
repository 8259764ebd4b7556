/*
 * Floating on-screen joystick: a press shows the pad at the touch, dragging moves the knob within
 * maxRadius and sets horizontal and vertical to about -1 to 1, and ending the drag zeroes both and
 * hides the pad. CarUseControl reads the last instance to wake through instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HandleController : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler {
    public static HandleController instance;
    public float maxRadius;
    private Vector2 originPos;
    private Transform handle;
    private Transform bg;
    public float horizontal=0;
    public float vertical=0;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () {
		bg = transform.GetChild(0);
        handle = bg.GetChild(0);
        // Knob travel is the pad's half-width minus the knob's: widths 200 and 80 give 60.
        maxRadius = (transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x / 2)
            - (handle.GetComponent<RectTransform>().sizeDelta.x / 2);
	}

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 touchPos = eventData.position - originPos;
        float clampControl = Mathf.Clamp(touchPos.magnitude, 0, maxRadius);
        handle.position = originPos + touchPos.normalized * clampControl;
        // Assumes the knob rests at its parent's origin with no scaling; a 120 px drag right
        // clamps to 60 and gives horizontal 1.
        horizontal = handle.localPosition.x / maxRadius;
        vertical = handle.localPosition.y / maxRadius;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        handle.position = originPos;
        horizontal = 0;
        vertical = 0;
        bg.gameObject.SetActive(false);
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        bg.gameObject.SetActive(true);
        bg.position = eventData.position;
        originPos = handle.position;
    }
}
