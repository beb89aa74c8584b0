// A plain stand-in of the Android host, AndroidX and Xamarin.Essentials' Android part, with only what src/ uses.
// Its console is the screen: Main starts the launcher activity and takes typed lines as the user's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher;
        public string Theme;
    }

    public class Activity : Context
    {
        WebView webView;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        /// <summary>
        /// Unlike Android, the layout id is ignored and no layout is inflated: the content is
        /// always one new WebView.
        /// </summary>
        public void SetContentView(int layoutResID) => webView = new WebView();
        /// <summary>
        /// The id is ignored and the one WebView is returned, or null before SetContentView,
        /// whereas Android searches the view tree for the id.
        /// </summary>
        public View FindViewById(int id) => webView;
        /// <summary>
        /// Runs the action at once on the calling thread, even a worker thread, where Android would
        /// post it to the UI thread's queue.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // Starts the activity marked MainLauncher, as Android finds it in the manifest.
        public static Activity Start()
        {
            var type = typeof(Activity).Assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }

        static void Main()
        {
            var activity = Start();
            for (string line; (line = Console.ReadLine()) != null;)
            {
                if (line == "back") activity.OnKeyDown(Keycode.Back, null);
                else if (line == "retry") AlertDialog.Press();
                else activity.webView.Tap(line);
            }
        }
    }

    public class AlertDialog
    {
        public static AlertDialog Shown;
        public string Text;
        string title, message, button;
        EventHandler handler;

        public class Builder
        {
            public Builder(Context context) { }
            public AlertDialog Create() => new AlertDialog();
        }

        public void SetTitle(string title) => this.title = title;
        public void SetMessage(string message) => this.message = message;
        public void SetButton(string text, EventHandler handler) { button = text; this.handler = handler; }

        public void Show()
        {
            Console.WriteLine(Text = $"{title}: {message} [{button}]");
            Shown = this;
        }

        // Presses the shown dialog's button, which closes it and runs its handler.
        public static void Press()
        {
            var dialog = Shown;
            Shown = null;
            dialog?.handler(dialog, EventArgs.Empty);
        }
    }
}

namespace Android.Content { public class Context { } }
namespace Android.Content.PM { public enum Permission { Granted } }
namespace Android.Net { public record Uri(string Text) { public override string ToString() => Text; } }
namespace Android.OS { public class Bundle { } }
namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }

namespace Android.Views
{
    public class View { }
    public class KeyEvent { }
    public enum Keycode { Back = 4, VolumeUp = 24 }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        readonly List<string> history = new();
        WebViewClient client;

        public readonly WebSettings Settings = new();
        public string Url => history.LastOrDefault();
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        public bool CanGoBack() => history.Count > 1;
        /// <summary>
        /// The page counts as loaded at once and Url changes here, whereas Android's WebView loads
        /// asynchronously.
        /// </summary>
        public void LoadUrl(string url) { history.Add(url); Show(); }
        public void GoBack() { history.RemoveAt(history.Count - 1); Show(); }
        void Show() => Console.WriteLine("WebView: " + Url);

        // A tapped link goes to the client first; the WebView loads it itself only when the client returns false.
        public void Tap(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, new WebResourceRequest(new Android.Net.Uri(url)))) LoadUrl(url);
        }
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled, DomStorageEnabled;
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
        [Obsolete] public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public interface IWebResourceRequest { Android.Net.Uri Url { get; } }
    record WebResourceRequest(Android.Net.Uri Url) : IWebResourceRequest;
    public class WebResourceError { }
    public enum ClientError { }
}

namespace AndroidX.AppCompat.App { public class AppCompatActivity : Android.App.Activity { } }
namespace AndroidX.SwipeRefreshLayout.Widget { public class SwipeRefreshLayout : View { } }

namespace Xamarin.Essentials
{
    // Nothing to do here: no Android runtime waits for the activity or the permission results.
    public static class Platform
    {
        public static void Init(Android.App.Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
