// Stand-in for Android.App activities and the application object on the phone stand-in: lifecycle driven by the device.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Activity : ContextWrapper
    {
        internal enum State { New, Created, Resumed, Paused, Destroyed }
        internal State LifeState;
        internal Activity Caller;
        internal AndroidX.Fragment.App.Fragment CallerFragment;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal Menu OptionsMenu;
        internal readonly Android.Widget.FrameLayout Content;
        string _title;

        public Activity ()
        {
            Content = new Android.Widget.FrameLayout (this);
        }

        public Intent Intent { get; set; } = new Intent ();
        public Application Application => Device.Current.Application;
        /// <summary>The screen's title; the [Activity(Label)] until set.</summary>
        public string Title { get => _title ?? Device.LabelOf (GetType ()); set => _title = value; }
        internal bool IsFinishing;
        public LayoutInflater LayoutInflater => LayoutInflater.From (this);
        public MenuInflater MenuInflater => new MenuInflater ();
        /// <summary>The view last typed into, as the keyboard's focus.</summary>
        public View CurrentFocus { get; internal set; }

        public virtual void SetContentView (int layoutResID)
        {
            Content.RemoveAllViews ();
            LayoutInflater.Inflate (layoutResID, Content);
        }

        public View FindViewById (int id) => Content.FindViewById (id);
        public T FindViewById<T> (int id) where T : View => Content.FindViewById<T> (id);

        public void SetResult (Result resultCode) => SetResult (resultCode, null);
        public void SetResult (Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        /// <summary>Leaves the screen; the device removes it after the current work, as Android does.</summary>
        public virtual void Finish ()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Current.Post (() => Device.Current.RemoveActivity (this));
        }

        public override void StartActivity (Intent intent) => Device.Current.Launch (intent, this, null, -1);
        public virtual void StartActivityForResult (Intent intent, int requestCode) => Device.Current.Launch (intent, this, null, requestCode);
        /// <summary>
        /// Empty here; on Android this sets the enter and exit animations of the screen change.
        /// </summary>
        public void OverridePendingTransition (int enterAnim, int exitAnim) { }

        public void RunOnUiThread (Action action)
        {
            if (Device.Current.OnUiThread) action (); else Device.Current.Post (action);
        }

        protected virtual void OnCreate (Bundle savedInstanceState) { }
        protected virtual void OnPostCreate (Bundle savedInstanceState) { }
        protected virtual void OnResume () { }
        protected virtual void OnPause () { }
        protected virtual void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
        public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
        public virtual void OnBackPressed () => Finish ();
        public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, [GeneratedEnum] Permission [] grantResults) { }
        public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
        public virtual bool OnTouchEvent (MotionEvent e) => false;

        /// <summary>
        /// OnCreate always gets a null bundle here, while Android passes the saved state when it
        /// recreates a screen.
        /// </summary>
        internal void PerformCreate () { LifeState = State.Created; OnCreate (null); }
        internal void PerformPostCreate () => OnPostCreate (null);
        internal virtual void PerformResume () { LifeState = State.Resumed; OnResume (); }
        internal virtual void PerformPause () { LifeState = State.Paused; OnPause (); }
        internal void PerformDestroy () => LifeState = State.Destroyed;
        internal void PerformActivityResult (int requestCode, Result resultCode, Intent data) => OnActivityResult (requestCode, resultCode, data);
        internal virtual void CreateMenu (Menu menu) => OnCreateOptionsMenu (menu);
        internal virtual bool SelectMenuItem (IMenuItem item) => OnOptionsItemSelected (item);
    }

    public class Application : ContextWrapper
    {
        /// <summary>
        /// Both arguments are ignored here; in Xamarin.Android this constructor ties the managed
        /// object to its Java peer.
        /// </summary>
        public Application (IntPtr javaReference, JniHandleOwnership transfer) { }
        public static Context Context => Device.Current.Application;
        public virtual void OnCreate () { }
    }

    [AttributeUsage (AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute (string [] actions) { Actions = actions; }
        public string [] Actions { get; }
        public string [] Categories { get; set; }
        public string DataScheme { get; set; }
    }
}
