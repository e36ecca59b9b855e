// Part of the phone stand-in: Xamarin.Forms started on the phone (platform services, the app's exported renderers and effects, the Forms application, alerts as phone dialogs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Application = Xamarin.Forms.Application;
using XDevice = Xamarin.Forms.Device;

namespace AndroidStandIn
{
    internal static class FormsPhone
    {
        static readonly HashSet<Assembly> Registered = new ();
        static readonly object Alerts = new ();
        static bool _started;

        /// <summary>
        /// Runs as the app's process starts, before any page is made: Forms gets the phone's services, the app's
        /// [assembly: ExportRenderer/ExportEffect] are registered, and a new Forms application takes alerts.
        /// </summary>
        internal static void Start (Assembly app)
        {
            if (!_started) {
                _started = true;
                XDevice.PlatformServices = new PlatformServices ();
                DependencyService.Register<ISystemResourcesProvider, SystemResources> ();
                MessagingCenter.Subscribe<Page, AlertArguments> (Alerts, Page.AlertSignalName, (page, args) => OnUi (() => ShowAlert (args)));
            }
            lock (Registered)
                if (Registered.Add (app)) Registrar.RegisterAll (new [] { typeof (ExportRendererAttribute) });
            Application.Current = new Application ();
        }

        /// <summary>Runs view work on the phone's UI thread: now when already there, else queued.</summary>
        internal static void OnUi (Action action)
        {
            var device = Device.Current;
            if (device == null) return;
            if (device.OnUiThread) action (); else device.Post (action);
        }

        /// <summary>DisplayAlert: a dialog over the current screen whose buttons answer the alert; closing it otherwise answers cancel.</summary>
        static void ShowAlert (AlertArguments args)
        {
            var builder = new AlertDialog.Builder (Device.Current.CurrentActivity ?? (Context)Device.Current.Application).SetTitle (args.Title).SetMessage (args.Message);
            if (args.Accept != null) builder.SetPositiveButton (args.Accept, (s, e) => args.Result.TrySetResult (true));
            if (args.Cancel != null) builder.SetNegativeButton (args.Cancel, (s, e) => args.Result.TrySetResult (false));
            var dialog = builder.Create ();
            dialog.AnswerAwaited = true;
            dialog.Dismissed += () => args.Result.TrySetResult (false);
            dialog.Show ();
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources () => new ResourceDictionary ();
        }

        /// <summary>What Forms asks of the platform, answered by the phone.</summary>
        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Device.Current?.OnUiThread != true;
            public string RuntimePlatform => XDevice.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread (Action action) => Device.Current.Post (action);

            /// <summary>The callback runs on the UI thread after each interval until it answers false.</summary>
            public void StartTimer (TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer (_ => Device.Current?.Post (() => {
                    if (callback ()) timer.Change (interval, Timeout.InfiniteTimeSpan); else timer.Dispose ();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            /// <summary>Device.OpenUri: a VIEW intent, which the phone hands to the app that takes it (a web address: the browser).</summary>
            public void OpenUriAction (Uri uri)
                => Android.App.Application.Context.StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse (uri.OriginalString)).AddFlags (ActivityFlags.NewTask));

            public Assembly [] GetAssemblies () => AppDomain.CurrentDomain.GetAssemblies ();

            public string GetHash (string input) => GetMD5Hash (input);
            public string GetMD5Hash (string input) => Convert.ToHexString (MD5.HashData (Encoding.UTF8.GetBytes (input))).ToLowerInvariant ();

            /// <summary>Android's text sizes in scaled pixels.</summary>
            public double GetNamedSize (NamedSize size, Type targetElementType, bool useOldSizes) => size switch {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Body => 16, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12,
                _ => 14,
            };

            public Color GetNamedColor (string name) => Color.Default;

            public async Task<Stream> GetStreamAsync (Uri uri, CancellationToken cancellationToken)
            {
                using var http = new HttpClient ();
                return new MemoryStream (await http.GetByteArrayAsync (uri, cancellationToken));
            }

            /// <summary>The phone draws nothing, so a view measures as empty.</summary>
            public SizeRequest GetNativeSize (VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest (Size.Zero);

            public Ticker CreateTicker () => throw new NotSupportedException ("The phone stand-in runs no Forms animations.");
            public IIsolatedStorageFile GetUserStoreForApplication () => throw new NotSupportedException ("The phone stand-in has no Forms isolated storage.");
            public void QuitApplication () => throw new NotSupportedException ("Forms apps on Android do not quit themselves.");
        }
    }
}
