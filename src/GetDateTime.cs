/*
 * Fetches the current date and hour from a time server and falls back to the device clock when the
 * reply is unusable, then compares the result with saved data. A new day, month or year refills
 * power to 10 and the ad count to 5. A changed hour on the same day adds the hour difference to
 * power, capped at 10. Measured against the saved last-login date, a one-day gap extends
 * hasContinueDays and may raise task events at 2 and 7 days, and any other nonzero gap resets it
 * to 1. GetNetOrLocalTime starts this, and the physicalPower and todayGetCoinCount labels must be
 * assigned first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//如果隔天再登录，那么重置看广告的次数（5次）并且将能量全部加满（10点）

public class GetDateTime : MonoBehaviour
{

    public static GetDateTime instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// GetTime fills this in the order day, month, year, hour.
    /// </summary>
    int[] times = new int[4];

    //时间服务器地址
    public string url = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";

    //获取网络时间，如果发生异常情况，断开网络等，会获取本地时间
    //日  月  年  时
    private IEnumerator GetTime()
    {
        WWW www = new WWW(url);

        //返回这个内容
        yield return www;

        // An empty response, or one that holds no milliseconds after its first two characters,
        // falls back to the device clock.
        if (www.text == "" || www.text.Trim() == "" || www.text.Length < 2 || !double.TryParse(www.text.Substring(2), out _))
        {
            times[3] = System.DateTime.Now.Hour;
            times[2] = System.DateTime.Now.Year;
            times[1] = System.DateTime.Now.Month;
            times[0] = System.DateTime.Now.Day;
            // Only the date is kept, so currentTime sits at midnight and the day difference in
            // CheckTime is a whole number.
            currentTime = Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd"));			
            CheckTime();
        }

        else
        {
            string str = www.text.Substring(2);
            // The characters after the first two are read as milliseconds after the Unix epoch
            // shifted to local time, so 3,600,000 gives one hour past that local start.
            System.DateTime dt = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(Convert.ToDouble(str));
            times[3] = dt.Hour;
            times[2] = dt.Year;
            times[1] = dt.Month;
            times[0] = dt.Day;
            currentTime = Convert.ToDateTime(dt.ToString("yyyy-MM-dd"));           
            CheckTime();
        }
    }

    public void GetNetOrLocalTime()
    {
        StartCoroutine(GetTime());
    }

    //获取天数，如果是隔天的时间就重置广告次数并加满体力，满足了连续登录多少天得到什么奖励
    //如果是大于一天的时间就重置连续登录天数为1
    public void CheckTime()
    {
        //上一次退出游戏时间
        int hour = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["hour"]));

        int day = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["day"]));
        int month = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["month"]));
        int year = int.Parse(JsonMapper.ToJson(DataManager.Instance.ToJsonData()["year"]));

        // These nested checks reach the same refill whenever the day, month or year differs from
        // the saved exit time.
        if (day != times[0])
        {
            WriteCount();
            WriteTime();
        }
        else
        {
            if (month != times[1])
            {
                WriteCount();
                WriteTime();
            }
            else
            {
                if (year != times[2])
                {
                    WriteCount();
                    WriteTime();
                }
                else
                {

                    //时
                    if (hour != times[3])
                    {
                        // Power grows by the hour difference: with a saved hour of 9, a current
                        // hour of 14 and power 4, power becomes 9, then it is capped at 10.
                        int temp = times[3] - hour;
                        SeriData.physicalPower += temp;
                        SeriData.physicalPower = SeriData.physicalPower > 10 ? 10 : SeriData.physicalPower;
                        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
                        physicalPower.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"]);
                        WriteTime();

                    }
                }
            }
        }

        // Streak handling runs after whichever refill branch was taken, and it uses the separately
        // saved last-login date.
        JsonData jsondata = DataManager.Instance.ToJsonData();
        int preDay = int.Parse(JsonMapper.ToJson(jsondata["preDay"]));
        int preMonth = int.Parse(JsonMapper.ToJson(jsondata["preMonth"]));
        int preYear = int.Parse(JsonMapper.ToJson(jsondata["preYear"]));

        //上次登录日期
        DateTime pre = Convert.ToDateTime(preYear + "-" + preMonth + "-" + preDay);
        //上次登录日期和本次日期的天数差
        double days = (currentTime - pre).TotalDays;

        //如果是0就是同一天登录游戏不用做
        if (days == 0)
        {
            return;
        }

        //如果是1就是连续登陆游戏的表现
        if (days == 1)
        {
            SeriData.preDay = times[0];
            SeriData.preMonth = times[1];
            SeriData.preYear = times[2];
            SeriData.hasContinueDays++;
            // Saved before the broadcasts, so the task listeners read the new count.
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());

            // Both checks can pass in one call: for example, a streak of 7 with neither task done
            // broadcasts the pair twice.
            if (SeriData.hasContinueDays >= 2 && !SeriData.isTask[0])
            {
                EventCenter.Broadcast(EType.OpenTaskPanle);
                EventCenter.Broadcast(EType.MeetTask);
            }
            if (SeriData.hasContinueDays >= 7 && !SeriData.isTask[1])
            {
                EventCenter.Broadcast(EType.OpenTaskPanle);
                EventCenter.Broadcast(EType.MeetTask);
            }
        }
        //大于1就代表上次登录时间距离上次已经超过一天，就重置为1
        else if (days > 1 || days < 0)
        {
            SeriData.preDay = times[0];
            SeriData.preMonth = times[1];
            SeriData.preYear = times[2];
            SeriData.hasContinueDays = 1;
            DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        }
    }

    //保留当前时间
    public void WriteTime()
    {
        SeriData.day = times[0];
        SeriData.month = times[1];
        SeriData.year = times[2];
        SeriData.hour = times[3];

        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
    }

    /// <summary>
    /// Two labels that both show the ad count.
    /// </summary>
    public Text[] todayGetCoinCount = new Text[2];
    public Text physicalPower;

    DateTime currentTime;

    //体力加满，广告次数重置
    public void WriteCount()
    {
        // Called on a new day: refills to fixed maxima, saves, then refreshes the labels from the
        // saved data.
        SeriData.adCount = 5;
        SeriData.physicalPower = 10;
        DataManager.Instance.SaveJsonString(DataManager.Instance.SeriDataToString());
        physicalPower.text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["physicalPower"]);
        todayGetCoinCount[0].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
        todayGetCoinCount[1].text = JsonMapper.ToJson(DataManager.Instance.ToJsonData()["adCount"]);
    }
}
