/// <summary>
/// 事件类型
/// </summary>
public enum EType
{
    OpenTaskPanle,//刷新任务面板
    MeetTask,//判断任务是否完成
    AddOneEnemy,//增加一辆小怪
    ShowPlayerHp,//显示玩家血量
    Settlement,//结算
    AddScore,//玩家加分
    SettingYyVolume,//设置音乐音量
}
