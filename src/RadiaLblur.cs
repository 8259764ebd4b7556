/*
 * When PostEffectBase supplies a material, this passes lerpFactor to its _LerpFactor property and
 * blits the camera image through it; otherwise it copies the image unchanged.
 */
using UnityEngine;

/// <summary>
/// 径向模糊：lerpFactor 为 0 时无模糊，为 1 时模糊最强
/// </summary>
public class RadiaLblur : PostEffectBase
{
    [Range(0, 1)]
    public float lerpFactor;

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (_Material)
        {
            _Material.SetFloat("_LerpFactor", lerpFactor);
            Graphics.Blit(source, destination, _Material);
        }
        else
        {
            Graphics.Blit(source, destination);
        }
    }
}
