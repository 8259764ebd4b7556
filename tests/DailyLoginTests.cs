/*
 * Runs the garage's login check against a loopback HTTP listener that answers like the time
 * server, with "0=" followed by milliseconds. Last-seen fields are written into the save first,
 * and the checks read stamina, ad count, the consecutive-day count and the stored date fields
 * after the garage has read that time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using Xunit;

/// <summary>J13 through a time server on loopback, which answers "0=" and milliseconds.</summary>
public class DailyLoginTests
{
    static readonly DateTime Now = new DateTime(2030, 3, 10, 15, 0, 0);

    static Game At(DateTime at, Action<JsonData> edit, string answer = null)
    {
        // Port 0 makes the OS pick a free port; it is read and released so that HttpListener can
        // bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        // Milliseconds from the epoch, taken in local time, to the wanted moment, so the game
        // reads that moment as now.
        double ms = (at - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalMilliseconds;
        var served = new TaskCompletionSource();
        Task.Run(() =>
        {
            HttpListenerContext ctx = listener.GetContext();
            // A given answer replaces the time body, to test a reply that is not a time.
            byte[] body = Encoding.ASCII.GetBytes(answer ?? "0=" + ms);
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
            served.SetResult();
        });
        // TimeServer is static, so the old value is put back in finally; the listener is closed
        // once the game has its reply.
        string old = Scenes.TimeServer;
        Scenes.TimeServer = "http://127.0.0.1:" + port + "/cgi-bin/gts/time5a.pr?a=1";
        try
        {
            Game game = Game.Garage(edit);
            // Waits for the single request to be served, then gives ten frames for the reply to be
            // parsed and shown.
            game.Until(() => served.Task.IsCompleted);
            game.Run("frames 10");
            return game;
        }
        finally { Scenes.TimeServer = old; listener.Close(); }
    }

    static void LastSeen(JsonData d, DateTime at, DateTime login)
    {
        // day, month, year and hour are the last visit; the pre fields are the last counted login
        // day.
        d["day"] = at.Day; d["month"] = at.Month; d["year"] = at.Year; d["hour"] = at.Hour;
        d["preDay"] = login.Day; d["preMonth"] = login.Month; d["preYear"] = login.Year;
    }

    [Fact]
    public void J13_ANewDayByTheServerClockRefillsStaminaAndAds()
    {
        // The last visit was the day before, so stamina goes from 2 to 10 and ads from 0 to 5, and
        // the fixed Now's year and hour are stored.
        using var game = At(Now, d => { LastSeen(d, Now.AddDays(-1), Now.AddDays(-1)); d["physicalPower"] = 2; d["adCount"] = 0; });
        Assert.Equal(10, game.SaveInt("physicalPower"));
        Assert.Equal(5, game.SaveInt("adCount"));
        Assert.Equal("10", game.Text("Canvas/physicalPower"));
        Assert.Equal("5", game.Text("Canvas/adCount0"));
        Assert.Equal(2030, game.SaveInt("year"));
        Assert.Equal(15, game.SaveInt("hour"));
    }

    [Fact]
    public void J13_WithoutTheServerTheDeviceClockIsUsed()
    {
        using var game = Game.Garage();
        DateTime today = DateTime.Now;
        Assert.Equal(today.Year, game.SaveInt("year"));
        Assert.Equal(today.Day, game.SaveInt("preDay"));
        Assert.Equal(1, game.SaveInt("hasContinueDays"));
        // An HTML page is not a time, so the device clock is used and the count stays 1.
        using var portal = At(Now, null, "<html>sign in</html>");
        Assert.Equal(today.Year, portal.SaveInt("year"));
        Assert.Equal(1, portal.SaveInt("hasContinueDays"));
    }

    [Fact]
    public void J13_ALaterHourTheSameDayAddsAPointAnHourUpToTen()
    {
        // Same day, four hours later: stamina 3 plus 4 gives 7, and the ad count is unchanged.
        using (var game = At(Now, d => { LastSeen(d, Now.AddHours(-4), Now); d["physicalPower"] = 3; d["adCount"] = 2; }))
        {
            Assert.Equal(7, game.SaveInt("physicalPower"));
            Assert.Equal("7", game.Text("Canvas/physicalPower"));
            Assert.Equal(2, game.SaveInt("adCount"));
        }
        // 8 plus 4 would be 12, but stamina stops at 10.
        using (var game = At(Now, d => { LastSeen(d, Now.AddHours(-4), Now); d["physicalPower"] = 8; }))
            Assert.Equal(10, game.SaveInt("physicalPower"));
    }

    [Fact]
    public void J13_ConsecutiveDaysCountUpAndMeetTheLoginTask()
    {
        // A login on the next day raises the count from 1 to 2, which meets task 0 and hides its
        // mask.
        using var game = At(Now, d => { LastSeen(d, Now.AddDays(-1), Now.AddDays(-1)); d["hasContinueDays"] = 1; });
        Assert.Equal(2, game.SaveInt("hasContinueDays"));
        Assert.Equal(Now.Day, game.SaveInt("preDay"));
        Assert.Equal("2/2", game.Text("Canvas/achievement/tsak/0/target_text"));
        Assert.False(game.Find("Canvas/achievement/tsak/0/mask").activeSelf);
    }

    [Fact]
    public void J13_AGapResetsTheCountToOne()
    {
        // A three-day gap resets the count to 1 rather than adding to 4.
        using var game = At(Now, d => { LastSeen(d, Now.AddDays(-3), Now.AddDays(-3)); d["hasContinueDays"] = 4; });
        Assert.Equal(1, game.SaveInt("hasContinueDays"));
        Assert.Equal(Now.Day, game.SaveInt("preDay"));
    }
}
