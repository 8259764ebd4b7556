/*
 * On-screen joystick: dragging moves the handle toward the pointer but no farther than maxRadius
 * from the start point, and ending the drag snaps it back. Each frame, horizontal and vertical are
 * the handle's local offset divided by maxRadius, so they reach ±1 at the rim.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HandleTest : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public float maxRadius;

    Vector2 originPos;
    //手柄的位置
    Transform handle;

    //方向值
    public float horizontal;
    public float vertical;

    // Start is called before the first frame update
    void Start()
    {
        handle = transform.GetChild(0).GetChild(0);
        // Half the background width minus half the handle width: for example, widths of 200 and 80
        // give 60, so the handle stays inside.
        maxRadius = transform.GetChild(0).GetComponent<RectTransform>().sizeDelta.x /2 -
            handle.GetComponent<RectTransform>().sizeDelta.x /2;

        //原始坐标,background可能不与父物体的位置完全一致
        originPos = transform.GetChild(0).position;

        handle = transform.GetChild(0).GetChild(0);
        
    }

    // Update is called once per frame
    void Update()
    {
        horizontal = handle.localPosition.x / maxRadius;
        vertical = handle.localPosition.y / maxRadius;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 dragPos = eventData.position- originPos;
        //大小怕指定最大值和最小值除圈的外侧
        float magnitude = Mathf.Clamp(Vector3.Magnitude(dragPos), 0, maxRadius);

        handle.position = originPos + dragPos.normalized * magnitude;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        handle.position = originPos;
    }
}
