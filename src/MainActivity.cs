/*
 * Shows a device's web page in a WebView, but only after probing the device first. OnCreate sets
 * up the view and starts Get_Response, which fetches the base URL plus "test". It loads the base
 * URL when the reply is "ok"; any other reply, error or timeout shows an alert whose Retry button
 * probes again. ExtendWebViewClient keeps followed links inside the same WebView, and the Back key
 * walks its history.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using AndroidX.AppCompat.App;
using AndroidX.SwipeRefreshLayout.Widget;
using System.Net.Http;
using Android.OS;
using Android.Net;
using Xamarin.Essentials;
using Android.Content;

namespace AlviLix
{
    [Activity(MainLauncher = true, Theme = "@style/AppTheme")]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// Taken from DEVICE_URL when set; it needs a trailing slash because the probe appends
        /// "test" directly.
        /// </summary>
        string MyUrl = System.Environment.GetEnvironmentVariable("DEVICE_URL") ?? "http://192.168.0.2/";
        WebView MyWebView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Platform.Init comes before any Xamarin.Essentials use; permission results are
            // forwarded to it further down.
            Platform.Init(this, savedInstanceState);
            SetContentView(Resource.Layout.webview);
            MyWebView = (WebView)FindViewById(Resource.Id.webView1);
            MyWebView.SetWebViewClient(new ExtendWebViewClient(this, MyUrl));
            WebSettings webSettings = MyWebView.Settings;
            webSettings.JavaScriptEnabled = true;
            webSettings.DomStorageEnabled = true;
            // The probe is not awaited, so OnCreate returns at once and the page loads later.
            Get_Response();
        }

        /// <summary>
        /// Back steps through page history and never closes the activity.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && MyWebView.CanGoBack())
            {
                MyWebView.GoBack();
            }
            // Back is always reported as handled, so with no history left the key is consumed and
            // the activity stays open; other keys go to the base class.
            return keyCode == Keycode.Back || base.OnKeyDown(keyCode, e);
        }

        public void ShowAlert()
        {
            try
            {

                var AlertDialog = new Android.App.AlertDialog.Builder(this).Create();
                AlertDialog.SetTitle("Error");
                AlertDialog.SetMessage("You are not connected to the disinfection device. Please open the WiFi menu and connect to the disinfection device that begins with the 'WLAN-ELVENIX-'");
                AlertDialog.SetButton("Retry", (sender, e) =>
                {
                    Get_Response();

                });
                AlertDialog.Show();
            }
            catch (Exception ex)
            {
            }
        }

        public async Task Get_Response()
        {
            try
            {
                using HttpClient client = new HttpClient();
                // A device that does not answer within 10 seconds makes the request throw, which
                // ends in the catch below.
                client.Timeout = TimeSpan.FromSeconds(10);
                string _Response = await client.GetStringAsync(MyUrl + "test");
                // Case and surrounding whitespace are ignored, so " OK \n" passes while "okay"
                // does not.
                if (_Response.ToLower().Trim() == "ok")
                {
                    MyWebView.LoadUrl(MyUrl);
                }
                else
                {
                    // RunOnUiThread puts the dialog on the UI thread whichever thread the
                    // continuation runs on.
                    RunOnUiThread(() =>
                    {
                        ShowAlert();
                    });
                }
            }
            catch (Exception ex)
            {
                // Network failures, timeouts and non-success status codes all lead to the same
                // alert as a wrong reply.
                RunOnUiThread(() =>
                {
                    ShowAlert();
                });
            }

        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


    }
    class ExtendWebViewClient : WebViewClient
    {
        private MainActivity activity;
        private string MyUrl = "";

        /// <summary>
        /// Loading the URL here and returning true keeps every link inside this WebView; this
        /// string overload serves older API levels.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            view.LoadUrl(request.Url.ToString());
            return true;
        }

        public ExtendWebViewClient(MainActivity context, string _MyUrl)
        {
            this.activity = context;
            MyUrl = _MyUrl;
        }

        [Obsolete]
        public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {

        }
        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {

        }

    }

}
