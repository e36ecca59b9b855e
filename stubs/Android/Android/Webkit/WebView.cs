// Stand-in for Android.Webkit on the phone stand-in: a WebView that follows a page's redirects on this machine, calls its client, and reads the page's text and form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }
        /// <summary>
        /// Setting this runs no script in this stub, because pages are only read as their served
        /// HTML; Android's WebView runs their JavaScript when it is true.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        /// <summary>
        /// Plugin state and zoom are dropped in this stub; Android's WebSettings records them and
        /// applies them to the page.
        /// </summary>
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
        /// <summary>The page shown (one fetched from this machine), else null.</summary>
        internal WebPage Page { get; private set; }

        public void SetWebViewClient (WebViewClient client) => _client = client ?? new WebViewClient ();
        /// <summary>
        /// The client is dropped in this stub, unlike Android, which keeps it and calls it for page
        /// events such as permission requests, so OnPermissionRequest never runs here.
        /// </summary>
        public void SetWebChromeClient (WebChromeClient client) { }

        public void LoadUrl (string url) => Navigate (url, null);

        /// <summary>Posts the page's form with its fields' values (form-url-encoded, to its action) and shows the answer.</summary>
        internal void Submit (IEnumerable<KeyValuePair<string, string>> values)
            => Navigate (new Uri (new Uri (Url), Page.Action).ToString (), new FormUrlEncodedContent (values));

        /// <summary>
        /// Starts the page: OnPageStarted, then (for a page on this machine) its redirects, each offered to
        /// ShouldOverrideUrlLoading, then OnPageFinished. Pages elsewhere are not fetched: they just start and finish.
        /// The first request posts <paramref name="form"/> when given.
        /// </summary>
        async void Navigate (string url, HttpContent form)
        {
            int load = ++_loads;
            Url = url;
            Page = null;
            await System.Threading.Tasks.Task.Yield ();
            while (load == _loads) {
                _client.OnPageStarted (this, url, null);
                if (load != _loads) return;
                string next = null, html = null;
                // Only loopback http and https addresses are fetched in this stub; Android's
                // WebView loads any URL, while here any other page starts and finishes with no
                // content and a null Page.
                if (Uri.TryCreate (url, UriKind.Absolute, out var u) && u.IsLoopback && (u.Scheme == "http" || u.Scheme == "https")) {
                    try {
                        using var http = new HttpClient (new HttpClientHandler { AllowAutoRedirect = false });
                        using var response = form == null ? await http.GetAsync (u) : await http.PostAsync (u, form);
                        form = null;
                        if (response.Headers.Location != null && (int)response.StatusCode / 100 == 3)
                            next = new Uri (u, response.Headers.Location).ToString ();
                        else html = await response.Content.ReadAsStringAsync ();
                    } catch (HttpRequestException) { }
                }
                if (load != _loads) return;
                if (next == null) {
                    Page = html == null ? null : new WebPage (html);
                    _client.OnPageFinished (this, url);
                    return;
                }
                if (_client.ShouldOverrideUrlLoading (this, new WebResourceRequest (next)) || load != _loads) return;
                Url = url = next;
            }
        }
    }

    /// <summary>What the phone reads of a page: its text without tags, and its form's action and input fields (name, starting value; no buttons).</summary>
    internal sealed class WebPage
    {
        static readonly Regex Hidden = new (@"<(script|style|head)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Tag = new (@"<[^>]*>", RegexOptions.Singleline);
        static readonly Regex Attr = new (@"([\w-]+)\s*=\s*(?:""(?<v>[^""]*)""|'(?<v>[^']*)'|(?<v>[^\s>]+))");

        public WebPage (string html)
        {
            Text = Regex.Replace (WebUtility.HtmlDecode (Tag.Replace (Hidden.Replace (html, " "), " ")), @"\s+", " ").Trim ();
            var form = Regex.Match (html, @"<form\b([^>]*)>(.*?)</form\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!form.Success) return;
            Action = Attrs (form.Groups [1].Value).GetValueOrDefault ("action", "");
            foreach (Match input in Regex.Matches (form.Groups [2].Value, @"<input\b([^>]*)>", RegexOptions.IgnoreCase)) {
                var a = Attrs (input.Groups [1].Value);
                if (a.TryGetValue ("name", out var name) && a.GetValueOrDefault ("type") is not ("submit" or "button" or "reset")) Fields.Add (new KeyValuePair<string, string> (name, a.GetValueOrDefault ("value", "")));
            }
        }

        public string Text { get; }
        /// <summary>Null when the page has no form.</summary>
        public string Action { get; }
        public List<KeyValuePair<string, string>> Fields { get; } = new ();

        static Dictionary<string, string> Attrs (string s) => Attr.Matches (s).GroupBy (m => m.Groups [1].Value.ToLowerInvariant ())
            .ToDictionary (g => g.Key, g => WebUtility.HtmlDecode (g.First ().Groups ["v"].Value));
    }
}
