using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 声音管理：加载音效，按保存的音乐音量设置背景音乐
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    //背景音乐
    public AudioSource music;
    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    protected override void Awake()
    {
        base.Awake();
        EventCenter.AddListener(EType.SettingYyVolume, SetMusicVolume);
    }

    private void Start()
    {
        SetMusicVolume();
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EType.SettingYyVolume, SetMusicVolume);
    }

    //获取音效 Resources/Audios/name
    public AudioClip GetAudioClip(string name)
    {
        if (!clips.ContainsKey(name))
        {
            clips[name] = Resources.Load<AudioClip>("Audios/" + name);
        }
        return clips[name];
    }

    //读取保存的音乐音量
    public void SetMusicVolume()
    {
        if (music != null)
        {
            music.volume = float.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["yyAudio"]));
        }
    }
}
