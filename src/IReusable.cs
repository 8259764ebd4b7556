/// <summary>
/// 对象池中可复用的物体
/// </summary>
public interface IReusable
{
    //取出时调用
    void Spawn();
    //回收时调用
    void UnSpawn();
}
