/*
 * If the JSON save file is missing from the persistent data path, this runs InitData on a new Save
 * and stores DataManager's serialised data; either way it then loads build index 1.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动场景：第一次进入游戏时写入默认存档，然后进入大厅
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        //没有存档时初始化数据并保存
        if (!File.Exists(Application.persistentDataPath + "/HGFdata.Json"))
        {
            new Save().InitData();
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        }
        SceneManager.LoadScene(1);
    }
}
