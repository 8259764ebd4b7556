using UnityEngine;

/// <summary>
/// 车轮效果
/// </summary>
public class WheelEffect : MonoBehaviour
{
}
