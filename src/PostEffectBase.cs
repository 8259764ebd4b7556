/*
 * Base for camera image effects that builds a material from the shader the first time _Material is
 * read, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]//指定脚本是否在不运行播放模式时执行
[RequireComponent(typeof(Camera))]//在继承的子类中需要挂载Camera
public class PostEffectBase : MonoBehaviour
{
    //变量创建
    public Shader shader;
    private Material _material;
    public Material _Material
    {
        get
        {
            // While the material is null, for example when the shader is unset or unsupported,
            // creation is retried on every access.
            if (_material == null)
            {
                _material = GenerateMaterial(shader);
            }
            return _material;
        }
    }

    //生成材质球
    protected Material GenerateMaterial(Shader shader)
    {
        if (shader == null)
        {
            return null;
        }
        //如果我们的shader不支持
        if (shader.isSupported == false)
        {
            return null;
        }

        Material material = new Material(shader);//创建材质球
        // DontSave keeps this runtime material out of saved scenes.
        material.hideFlags = HideFlags.DontSave;

        if (material)
            return material;
        else
            return null;
    }
}
