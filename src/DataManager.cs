/*
 * Lazily created singleton that keeps the game state as one JSON file under Unity's persistent
 * data path. Saving writes whatever JsonMapper produces from a SeriData instance. Reading returns
 * the raw text or a parsed JsonData tree that callers index by key, and each read reopens and
 * reparses the file.
 */
using UnityEngine;
using LitJson;
using System.IO;

public class DataManager
{

    private static DataManager _instance;
    #region 单例
    public static DataManager Instance
    {
        get
        {
            if(_instance==null)
            {
                _instance = new DataManager();
            }
            return DataManager._instance;
        }
    }
    #endregion


    //将这个字符传保存到一个文件夹里面
    public void SaveJsonString(string JsonString)
    {
        //将Json字符串保存到本地
        //每一个不同的客户端平台都有属于自己的数据存储的文件路径
        //Application.persistentDataPath 自动获取平台的数据存储路径
        //创建一个存储数据的文件流
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/HGFdata.Json");
        //创建一个输出流
        StreamWriter streamWriter = fileInfo.CreateText();
        //将得到的Json字符串写入到对应的文件中
        streamWriter.Write(JsonString);
        //关闭资源
        streamWriter.Close();
        //释放资源
        streamWriter.Dispose();
    }

    //从一个文件中，获取这个json字符串
    public string GetJsonString()
    {
        //得到对应的文件路径
        //创建一个文件流
        StreamReader streamReader = new StreamReader(Application.persistentDataPath + "/HGFdata.Json");
        //将Json数据读取到我们的字符串中
        string jsonStr = streamReader.ReadToEnd();
        //关闭资源
        streamReader.Close();
        //释放资源
        streamReader.Dispose();
        return jsonStr;
    }

    //将数据转换成JsonData对象
    public JsonData ToJsonData()
    {
        // Fails if the file does not exist yet, because GetJsonString opens it directly, so
        // SaveJsonString has to have run at least once before this.
        return JsonMapper.ToObject(GetJsonString());
    }

    //将数据转换成Json字符串
    public string SeriDataToString()
    {
        // A new instance is enough because SeriData keeps its state in static fields.
        return JsonMapper.ToJson(new SeriData());
    }

    //将数据转换成SeriData对象
    public void ToSeriData()
    {
        SeriData data = new SeriData();
        data = JsonMapper.ToObject<SeriData>(GetJsonString());
    }

    //解析数据
    public void GetSimpleValue(string key)
    {
        JsonData jsonData = ToJsonData();
    }

}
