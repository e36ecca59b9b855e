// Stand-in for Android.Webkit on the phone stand-in: a WebView that follows a page's redirects on this machine and calls its client.
using System;
using System.Net.Http;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public void SetPluginState (PluginState state) { }
        public void SetSupportZoom (bool support) { }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    sealed class WebResourceRequest : Java.Lang.Object, IWebResourceRequest
    {
        public WebResourceRequest (string url) { Url = Android.Net.Uri.Parse (url); }
        public Android.Net.Uri Url { get; }
    }

    public abstract class PermissionRequest : Java.Lang.Object
    {
        public const string ResourceVideoCapture = "android.webkit.resource.VIDEO_CAPTURE";
        public const string ResourceAudioCapture = "android.webkit.resource.AUDIO_CAPTURE";
        public abstract string [] GetResources ();
        public abstract Android.Net.Uri Origin { get; }
        public abstract void Grant (string [] resources);
        public abstract void Deny ();
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request) => false;
        public virtual void OnPageStarted (WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished (WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnPermissionRequest (PermissionRequest request) => request.Deny ();
    }

    public class WebView : ViewGroup
    {
        WebViewClient _client = new WebViewClient ();
        int _loads;

        public WebView (Context context) : base (context) { }
        public WebView (Context context, IAttributeSet attrs) : base (context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings ();
        public string Url { get; private set; }

        public void SetWebViewClient (WebViewClient client) => _client = client ?? new WebViewClient ();
        public void SetWebChromeClient (WebChromeClient client) { }

        /// <summary>
        /// Starts the page: OnPageStarted, then (for a page on this machine) its redirects, each offered to
        /// ShouldOverrideUrlLoading, then OnPageFinished. Pages elsewhere are not fetched: they just start and finish.
        /// </summary>
        public async void LoadUrl (string url)
        {
            int load = ++_loads;
            Url = url;
            await System.Threading.Tasks.Task.Yield ();
            while (load == _loads) {
                _client.OnPageStarted (this, url, null);
                if (load != _loads) return;
                string next = null;
                if (Uri.TryCreate (url, UriKind.Absolute, out var u) && u.IsLoopback && (u.Scheme == "http" || u.Scheme == "https")) {
                    try {
                        using var http = new HttpClient (new HttpClientHandler { AllowAutoRedirect = false });
                        using var response = await http.GetAsync (u);
                        if (response.Headers.Location != null && (int)response.StatusCode / 100 == 3)
                            next = new Uri (u, response.Headers.Location).ToString ();
                    } catch (HttpRequestException) { }
                }
                if (load != _loads) return;
                if (next == null) { _client.OnPageFinished (this, url); return; }
                if (_client.ShouldOverrideUrlLoading (this, new WebResourceRequest (next)) || load != _loads) return;
                Url = url = next;
            }
        }
    }
}
