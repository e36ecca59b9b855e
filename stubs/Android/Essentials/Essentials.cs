// Stand-in for Xamarin.Essentials on the phone stand-in: the calls the app makes, answered by the phone (records, files, HTTP on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidStandIn;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init (Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult (int requestCode, string [] permissions, Permission [] grantResults) { }
    }

    public static class FileSystem
    {
        /// <summary>The phone's storage folder; it outlives a restart of the app.</summary>
        public static string AppDataDirectory => Device.Current.StorageDir;
    }

    public static class MainThread
    {
        public static bool IsMainThread => Device.Current.OnUiThread;
        public static void BeginInvokeOnMainThread (Action action)
        {
            if (IsMainThread) action (); else Device.Current.Post (action);
        }
    }

    /// <summary>Nothing reads the version history here, so tracking keeps none.</summary>
    public static class VersionTracking
    {
        public static void Track () { }
    }

    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync (ShareTextRequest request)
        {
            Device.Current.Record ($"share: {request.Title} | {request.Text} | {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        public static Task SetTextAsync (string text)
        {
            Device.Current.Record ("clipboard: " + text);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred = 0, External = 1 }

    public static class Browser
    {
        public static Task<bool> OpenAsync (string uri, BrowserLaunchMode launchMode) => OpenAsync (new Uri (uri), launchMode);
        public static Task<bool> OpenAsync (Uri uri, BrowserLaunchMode launchMode)
        {
            Device.Current.Record ("browser: " + uri);
            return Task.FromResult (true);
        }
    }

    public class FileResult
    {
        public FileResult (string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public string FileName => Path.GetFileName (FullPath);
        /// <summary>From the file's extension, as the phone's MIME map gives it.</summary>
        public string ContentType => Path.GetExtension (FullPath).ToLowerInvariant () switch {
            ".jpg" or ".jpeg" => "image/jpeg", ".png" => "image/png", _ => "application/octet-stream" };
        public Task<Stream> OpenReadAsync () => Task.FromResult<Stream> (File.OpenRead (FullPath));
    }

    /// <summary>The photo is the file the console named with `photo PATH`; none means the user cancelled.</summary>
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync () => Task.FromResult (Take ());
        public static Task<FileResult> CapturePhotoAsync () => Task.FromResult (Take ());
        static FileResult Take () => Device.Current.TakePhoto () is string p ? new FileResult (p) : null;
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult (IDictionary<string, string> properties) { Properties = new Dictionary<string, string> (properties); }
        public Dictionary<string, string> Properties { get; }
    }

    public static class WebAuthenticator
    {
        static TaskCompletionSource<WebAuthenticatorResult> _pending;

        /// <summary>
        /// The browser part: follows <paramref name="url"/> and its redirects over HTTP until one leads to the callback's
        /// scheme, which is then opened as an intent (the app's callback activity takes it). A chain that ends elsewhere
        /// leaves the user on a page with nothing to do: the sign-in is cancelled.
        /// </summary>
        public static async Task<WebAuthenticatorResult> AuthenticateAsync (Uri url, Uri callbackUrl)
        {
            Device.Current.Record ("browser: " + url);
            var handler = new HttpClientHandler { AllowAutoRedirect = false };
            using var http = new HttpClient (handler);
            var at = url;
            for (int hop = 0; hop < 20; hop++) {
                if (!at.IsLoopback) break;
                using var response = await http.GetAsync (at);
                var location = response.Headers.Location;
                if (location == null || (int)response.StatusCode / 100 != 3) break;
                at = location.IsAbsoluteUri ? location : new Uri (at, location);
                if (string.Equals (at.Scheme, callbackUrl.Scheme, StringComparison.OrdinalIgnoreCase)) {
                    _pending = new TaskCompletionSource<WebAuthenticatorResult> ();
                    var intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (at.OriginalString));
                    if (Device.Current.FindActivityFor (intent) == null) Complete (at.OriginalString);
                    else Device.Current.Post (() => Application.Context.StartActivity (intent.AddFlags (ActivityFlags.NewTask)));
                    return await _pending.Task;
                }
            }
            throw new TaskCanceledException ("The user closed the sign-in page.");
        }

        /// <summary>The callback URL's query and fragment parameters become the result.</summary>
        internal static void Complete (string callback)
        {
            var props = new Dictionary<string, string> ();
            int q = callback.IndexOf ('?'), h = callback.IndexOf ('#');
            string query = q < 0 ? "" : callback.Substring (q + 1, (h > q ? h : callback.Length) - q - 1);
            string fragment = h < 0 ? "" : callback.Substring (h + 1);
            foreach (var part in (query + "&" + fragment).Split ('&', StringSplitOptions.RemoveEmptyEntries)) {
                int eq = part.IndexOf ('=');
                props [WebUtility.UrlDecode (eq < 0 ? part : part.Substring (0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode (part.Substring (eq + 1));
            }
            _pending?.TrySetResult (new WebAuthenticatorResult (props));
        }
    }

    /// <summary>Takes the callback intent, completes the pending sign-in and closes.</summary>
    public class WebAuthenticatorCallbackActivity : Activity
    {
        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            WebAuthenticator.Complete (Intent?.Data?.ToString () ?? "");
            Finish ();
        }
    }
}
