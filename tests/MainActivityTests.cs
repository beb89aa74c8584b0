/*
 * Tests start the launcher activity with DEVICE_URL set to a local HttpListener, which replies to
 * every request with the status and body held in the shared answer field. The first test expects
 * the device page to load with JavaScript and DOM storage on, a tapped link on the device's
 * address to stay in the WebView, and Back to walk the history. The second expects an error dialog
 * with a Retry button until a 200 reply with an ok body arrives.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using AlviLix;
using Android.App;
using Android.Views;
using Android.Webkit;
using Xunit;

public class MainActivityTests
{
    const string Device = "http://127.0.0.1:8931/";
    /// <summary>
    /// The listener thread reads this on each request, so a test must set it before the request it
    /// should answer.
    /// </summary>
    static (int Status, string Body) answer;

    // The device answers every request with what the test sets.
    static MainActivityTests()
    {
        Environment.SetEnvironmentVariable("DEVICE_URL", Device);
        var listener = new HttpListener();
        listener.Prefixes.Add(Device);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var context = listener.GetContext();
                context.Response.StatusCode = answer.Status;
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer.Body));
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    static void Wait(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 15000));

    [Fact]
    public void ShowsPageKeepsLinksAndGoesBack()
    {
        answer = (200, " OK\n");
        var activity = Activity.Start();
        var web = (WebView)activity.FindViewById(Resource.Id.webView1);
        Wait(() => web.Url == Device);
        Assert.True(web.Settings.JavaScriptEnabled && web.Settings.DomStorageEnabled);
        web.Tap(Device + "cycle");
        Assert.Equal(Device + "cycle", web.Url);
        Assert.False(activity.OnKeyDown(Keycode.VolumeUp, null));
        Assert.True(activity.OnKeyDown(Keycode.Back, null));
        Assert.Equal(Device, web.Url);
        Assert.True(activity.OnKeyDown(Keycode.Back, null));
        Assert.Equal(Device, web.Url);
    }

    [Fact]
    public void AlertsUntilDeviceAnswersOk()
    {
        answer = (200, "busy");
        var web = (WebView)Activity.Start().FindViewById(Resource.Id.webView1);
        Wait(() => AlertDialog.Shown != null);
        Assert.Matches("^Error: You are not connected .*WLAN-ELVENIX-' \\[Retry]$", AlertDialog.Shown.Text);
        // A 500 status brings the dialog back even with an ok body, so only the later 200 reply
        // lets the page load.
        answer = (500, "ok");
        AlertDialog.Press();
        Wait(() => AlertDialog.Shown != null);
        answer = (200, "ok");
        AlertDialog.Press();
        Wait(() => web.Url == Device);
    }
}
