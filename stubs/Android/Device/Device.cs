// Part of the phone stand-in: the device that runs the app (application, activity stack, dialogs, notifications, idle waiting).
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using WindowsAzure.Messaging.NotificationHubs;
using Fragment = AndroidX.Fragment.App.Fragment;
using Notification = AndroidX.Core.App.NotificationCompat.Notification;

namespace AndroidStandIn
{
    /// <summary>
    /// The phone: one app on one UI thread, driven by console commands. One device runs at a time in a
    /// process (the Android statics such as Application.Context answer from the last one made). The app's
    /// res folder (layout, values, menu) is looked for beside the app assembly, else beside the program;
    /// the environment variable PHONE_RES_DIR overrides both.
    /// </summary>
    public sealed partial class Device : IDisposable
    {
        static readonly TimeSpan Settle = TimeSpan.FromMilliseconds (50), IdleTimeout = TimeSpan.FromSeconds (20);
        internal static Device Current;

        readonly Assembly _app;
        readonly bool _ownStorage;
        readonly UiLoop _ui;
        readonly List<Activity> _stack = new ();
        readonly List<Dialog> _dialogs = new ();
        readonly List<(int Id, Notification Notification)> _notifications = new ();
        readonly List<string> _events = new ();
        readonly StringBuilder _out = new ();
        readonly HashSet<Activity> _menuPending = new ();
        Activity _creating;
        List<List<Action>> _creatingOps;
        string _photo;
        LocationManager _locationManager = new ();
        readonly NotificationManager _notificationManager = new ();
        readonly InputMethodManager _inputMethodManager = new ();

        internal readonly string StorageDir;
        internal readonly ResourceTables Tables;
        internal readonly Inflater Inflater;
        internal readonly Resources Resources;
        internal readonly PackageManager PackageManager = new ();
        internal readonly Dictionary<string, NotificationChannel> Channels = new ();
        internal Application Application;
        internal INotificationListener PushListener;
        internal Location Location;

        /// <param name="storageDir">The phone's storage (FileSystem.AppDataDirectory); a fresh temporary folder when null.</param>
        public Device (Assembly app, string storageDir = null)
        {
            _app = app;
            _ownStorage = storageDir == null;
            StorageDir = storageDir ?? Path.Combine (Path.GetTempPath (), "phone-" + Guid.NewGuid ().ToString ("N"));
            Directory.CreateDirectory (StorageDir);
            Current = this;
            var resDir = Environment.GetEnvironmentVariable ("PHONE_RES_DIR");
            if (resDir == null) {
                var besideApp = string.IsNullOrEmpty (app.Location) ? null : Path.Combine (Path.GetDirectoryName (app.Location), "res");
                resDir = besideApp != null && Directory.Exists (besideApp) ? besideApp : Path.Combine (AppContext.BaseDirectory, "res");
            }
            Tables = new ResourceTables (app, resDir);
            Inflater = new Inflater (Tables);
            Resources = new Resources (Tables);
            HttpWatch.Ensure ();
            _ui = new UiLoop (e => Print ("crash: " + Describe (e)));
        }

        internal string PackageName => _app.GetName ().Name.ToLowerInvariant ();
        internal bool OnUiThread => _ui.OnThread;
        internal void Post (Action action) => _ui.Post (_ => action (), null);

        /// <summary>The activity on top of the stack (null on the home screen).</summary>
        public Activity CurrentActivity { get { lock (_stack) return _stack.LastOrDefault (a => !a.IsFinishing); } }

        /// <summary>Creates the application, runs its OnCreate, starts the launcher activity and waits until idle.</summary>
        public void Start ()
        {
            _ui.Send (_ => Guard (StartApp), null);
            WaitIdle ();
        }

        /// <summary>Runs code on the UI thread and returns its result.</summary>
        public T OnUi<T> (Func<T> f)
        {
            T result = default;
            _ui.Send (_ => result = f (), null);
            return result;
        }

        public void Dispose ()
        {
            _ui.Stop ();
            if (Current == this) Current = null;
            if (_ownStorage) try { Directory.Delete (StorageDir, true); } catch (IOException) { }
        }

        void StartApp ()
        {
            FormsPhone.Start (_app);
            var appType = TypesOf (_app).FirstOrDefault (t => typeof (Application).IsAssignableFrom (t) && t.GetCustomAttribute<ApplicationAttribute> () != null);
            Application = appType == null ? new Application (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
                : (Application)Activator.CreateInstance (appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.OnCreate ();
            var launcher = Activities ().FirstOrDefault (t => t.GetCustomAttribute<ActivityAttribute> ().MainLauncher)
                ?? throw new InvalidOperationException ("The app has no [Activity(MainLauncher = true)].");
            StartActivityNow (new Intent (Application, launcher) { Action = Intent.ActionMain }.AddFlags (ActivityFlags.NewTask), null, null, -1);
        }

        /// <summary>The process ends (no more callbacks for the old activities) and the app starts again on the same storage.</summary>
        void Restart ()
        {
            _ui.Clear ();
            lock (_stack) _stack.Clear ();
            lock (_dialogs) _dialogs.Clear ();
            _menuPending.Clear ();
            PushListener = null;
            _locationManager = new LocationManager ();
            Channels.Clear ();
            StartApp ();
        }

        internal static IEnumerable<Type> TypesOf (Assembly a)
        {
            try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); }
        }

        IEnumerable<Type> Activities () => TypesOf (_app).Where (t => typeof (Activity).IsAssignableFrom (t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute> () != null);

        internal static string LabelOf (Type t) => t.GetCustomAttribute<ActivityAttribute> ()?.Label;

        /// <summary>
        /// Only these four service names get an object here; any other name gives null, including
        /// names for which Android returns a real manager, such as the clipboard or connectivity
        /// service.
        /// </summary>
        internal Java.Lang.Object GetSystemService (Context context, string name) => name switch {
            Context.LayoutInflaterService => LayoutInflater.From (context),
            Context.InputMethodService => _inputMethodManager,
            Context.LocationService => _locationManager,
            Context.NotificationService => _notificationManager,
            _ => null,
        };

        #region Activities

        /// <summary>The app's activity for an intent: its class, else one whose [IntentFilter] takes the VIEW URI's scheme.</summary>
        internal Type FindActivityFor (Intent intent)
        {
            if (intent.Component != null) return intent.Component;
            if (intent.Action != Intent.ActionView || intent.Data?.Scheme == null) return null;
            return Activities ().FirstOrDefault (t => t.GetCustomAttributes<IntentFilterAttribute> ().Any (f =>
                f.Actions.Contains (Intent.ActionView) && string.Equals (f.DataScheme, intent.Data.Scheme, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Which of the phone's own apps takes an intent the app does not handle (null: none).</summary>
        internal static string OutsideApp (Intent intent)
        {
            if (intent.Action == Intent.ActionChooser) return intent.ChooserTarget == null ? null : "chooser";
            if (intent.Action == Intent.ActionSend) return intent.Type == "message/rfc822" ? "mail" : "share";
            if (intent.Action != Intent.ActionView) return null;
            return intent.Data?.Scheme?.ToLowerInvariant () switch {
                "http" or "https" => "browser", "tel" => "dialer", "sms" => "messages", "mailto" => "mail", "geo" => "maps", _ => null,
            };
        }

        static string DescribeOutside (Intent i)
        {
            if (i.Action == Intent.ActionChooser) return $"chooser \"{i.GetStringExtra (Intent.ExtraTitle)}\": " + DescribeOutside (i.ChooserTarget);
            if (i.Action == Intent.ActionSend) {
                var to = i.GetExtra (Intent.ExtraEmail) is string [] a ? string.Join (",", a) : null;
                return $"{OutsideApp (i)} to={to} subject=\"{i.GetStringExtra (Intent.ExtraSubject)}\" text=\"{i.GetStringExtra (Intent.ExtraText)}\"";
            }
            return OutsideApp (i) + " " + i.Data;
        }

        /// <summary>
        /// startActivity: an intent for another app is recorded at once; an app activity starts after the current
        /// UI work. Nothing to take the intent throws, as on Android.
        /// </summary>
        internal void Launch (Intent intent, Activity from, Fragment fromFragment, int requestCode)
        {
            var type = FindActivityFor (intent);
            if (type == null) {
                // Android throws ActivityNotFoundException here; this stub throws
                // InvalidOperationException with a similar message, so app code that catches
                // ActivityNotFoundException will not catch it.
                if (OutsideApp (intent) == null) throw new InvalidOperationException ($"No Activity found to handle Intent {{ act={intent.Action} dat={intent.Data} }}");
                Record ("launch: " + DescribeOutside (intent));
                return;
            }
            // Android reports an explicit class it cannot start as an ActivityNotFoundException;
            // this stub throws InvalidOperationException instead.
            if (!typeof (Activity).IsAssignableFrom (type)) throw new InvalidOperationException ($"Unable to find explicit activity class {type.FullName}");
            Post (() => StartActivityNow (intent, from, fromFragment, requestCode));
        }

        void StartActivityNow (Intent intent, Activity from, Fragment fromFragment, int requestCode)
        {
            var type = FindActivityFor (intent);
            var attr = type.GetCustomAttribute<ActivityAttribute> ();
            var top = CurrentActivity;
            if (intent.Flags.HasFlag (ActivityFlags.NewTask) && intent.Flags.HasFlag (ActivityFlags.ClearTask)) {
                foreach (var a in Snapshot ().Reverse ()) Destroy (a);
                top = null;
            } else if (intent.Flags.HasFlag (ActivityFlags.ClearTop) && Snapshot ().LastOrDefault (a => a.GetType () == type && !a.IsFinishing) is Activity existing) {
                foreach (var a in Snapshot ().SkipWhile (a => a != existing).Skip (1).Reverse ()) Destroy (a);
                Resume (existing);
                return;
            } else if (top != null && top.GetType () == type && (attr?.LaunchMode == LaunchMode.SingleTop || intent.Flags.HasFlag (ActivityFlags.SingleTop))) {
                // A SingleTop start of the activity already on top is dropped here without calling
                // OnNewIntent, whereas Android delivers the new intent to that activity through
                // OnNewIntent.
                return;
            }
            if (top != null && top.LifeState == Activity.State.Resumed) top.PerformPause ();

            var activity = (Activity)Activator.CreateInstance (type);
            activity.Intent = intent;
            if (requestCode >= 0) { activity.Caller = from; activity.CallerFragment = fromFragment; activity.RequestCode = requestCode; }
            lock (_stack) _stack.Add (activity);
            _creating = activity;
            _creatingOps = new List<List<Action>> ();
            try {
                activity.PerformCreate ();
            } finally {
                _creating = null;
            }
            foreach (var ops in _creatingOps) (activity as AndroidX.Fragment.App.FragmentActivity)?.SupportFragmentManager.Run (ops);
            if (!activity.IsFinishing) {
                activity.PerformPostCreate ();
                activity.PerformResume ();
                InvalidateMenu (activity);
            }
            if (top != null && top != activity && top.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true) top.Finish ();
        }

        Activity [] Snapshot () { lock (_stack) return _stack.ToArray (); }

        void Resume (Activity a)
        {
            if (a.LifeState == Activity.State.Resumed || a.IsFinishing) return;
            a.PerformResume ();
        }

        void Destroy (Activity a)
        {
            if (a.LifeState == Activity.State.Resumed) a.PerformPause ();
            lock (_stack) _stack.Remove (a);
            lock (_dialogs) _dialogs.RemoveAll (d => Owner (d) == a);
            a.IsFinishing = true;
            a.PerformDestroy ();
        }

        /// <summary>After Finish: the activity goes; its caller gets the result; the one now on top resumes.</summary>
        internal void RemoveActivity (Activity a)
        {
            if (!Snapshot ().Contains (a)) return;
            Destroy (a);
            if (a.Caller != null && a.RequestCode >= 0 && a.Caller.LifeState != Activity.State.Destroyed) {
                if (a.CallerFragment == null) a.Caller.PerformActivityResult (a.RequestCode, a.ResultCode, a.ResultData);
                else if (a.CallerFragment.Activity != null) a.CallerFragment.OnActivityResult (a.RequestCode, a.ResultCode, a.ResultData);
            }
            if (CurrentActivity is Activity below) Resume (below);
        }

        internal void CommitFragments (AndroidX.Fragment.App.FragmentManager fm, List<Action> ops)
        {
            if (_creating != null && fm.Activity == _creating) _creatingOps.Add (ops);
            else Post (() => fm.Run (ops));
        }

        /// <summary>The options menu is (re)built after the current work: the activity's items, then its fragments'.</summary>
        internal void InvalidateMenu (Activity a)
        {
            if (!_menuPending.Add (a)) return;
            Post (() => {
                _menuPending.Remove (a);
                if (a.LifeState == Activity.State.Destroyed) return;
                var menu = new Menu ();
                a.CreateMenu (menu);
                a.OptionsMenu = menu;
            });
        }

        #endregion

        #region Dialogs, notifications, records

        static Activity Owner (Dialog d) => d.Context as Activity;

        internal void ShowDialog (Dialog d) { lock (_dialogs) _dialogs.Add (d); }
        internal void RemoveDialog (Dialog d) { lock (_dialogs) _dialogs.Remove (d); }

        /// <summary>The dialogs open over the current activity, bottom first.</summary>
        List<Dialog> VisibleDialogs ()
        {
            var top = CurrentActivity;
            lock (_dialogs) return _dialogs.Where (d => Owner (d) == null || Owner (d) == top).ToList ();
        }

        internal void PostNotification (int id, Notification n)
        {
            // A notification whose channel id was never registered is dropped silently, as on
            // Android 8 and later. This stub also drops it when the channel is missing, although
            // Android before version 8 has no channels and would show the notification.
            if (!Channels.ContainsKey (n.ChannelId ?? "")) return;
            lock (_notifications) {
                _notifications.RemoveAll (x => x.Id == id);
                _notifications.Add ((id, n));
            }
            Record ($"notification: {n.Title} | {n.Text}");
        }

        internal string TakePhoto ()
        {
            var p = _photo;
            _photo = null;
            return p;
        }

        internal void Record (string line) { lock (_events) _events.Add (line); }

        void Print (string line) { lock (_out) _out.Append (line).Append ('\n'); }

        static string Describe (Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            if (Environment.GetEnvironmentVariable ("PHONE_TRACE") == "1") Console.Error.WriteLine (e);
            return e.GetType ().FullName + ": " + e.Message;
        }

        void Guard (Action action)
        {
            try { action (); } catch (Exception e) { Print ("crash: " + Describe (e)); }
        }

        /// <summary>Waits for no queued UI work, no pending async void method (but those awaiting an open dialog), no HTTP request in flight and no progress dialog, held for a short settle time.</summary>
        void WaitIdle ()
        {
            var clock = Stopwatch.StartNew ();
            TimeSpan? quietSince = null;
            while (clock.Elapsed < IdleTimeout) {
                bool busy;
                int asking;
                lock (_dialogs) { busy = _dialogs.Any (d => d is ProgressDialog); asking = _dialogs.Count (d => d.AnswerAwaited); }
                if (_ui.IsIdle (asking) && HttpWatch.InFlight <= 0 && !busy) {
                    quietSince ??= clock.Elapsed;
                    if (clock.Elapsed - quietSince >= Settle) return;
                } else quietSince = null;
                Thread.Sleep (5);
            }
            Print ("timeout waiting for idle");
        }

        #endregion
    }
}
