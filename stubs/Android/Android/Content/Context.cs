// Stand-in for Android.Content on the phone stand-in: contexts, intents and their flags, content queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using AndroidStandIn;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LocationService = "location";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        public virtual Java.Lang.Object GetSystemService (string name) => Device.Current.GetSystemService (this, name);
        public virtual Resources Resources => Device.Current.Resources;
        public virtual Context ApplicationContext => Device.Current.Application;
        public string GetString (int resId) => Resources.GetString (resId);
        public virtual PackageManager PackageManager => Device.Current.PackageManager;
        public virtual string PackageName => Device.Current.PackageName;
        public virtual void StartActivity (Intent intent) => Device.Current.Launch (intent, null, null, -1);
    }

    public class ContextWrapper : Context
    {
        /// <summary>
        /// Gives the wrapper itself; Android's ContextWrapper gives the context it wraps.
        /// </summary>
        public virtual Context BaseContext => this;
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NoAnimation = 0x10000,
        SingleTop = 0x20000000,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        Bundle _extras;
        internal Type Component;
        internal Intent ChooserTarget;

        public Intent () { }
        public Intent (string action) { Action = action; }
        public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent (Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras => _extras == null ? null : new Bundle (_extras);

        public Intent SetType (string type) { Type = type; return this; }
        public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtras (Bundle extras) { Put ().PutAll (extras); return this; }
        public Intent PutExtra (string name, string value) { Put ().Values [name] = value; return this; }
        public Intent PutExtra (string name, string [] value) { Put ().Values [name] = value; return this; }
        public Intent PutExtra (string name, int value) { Put ().Values [name] = value; return this; }
        public bool HasExtra (string name) => _extras != null && _extras.ContainsKey (name);
        public string GetStringExtra (string name) => _extras?.GetString (name);
        internal object GetExtra (string name) => _extras?.GetRaw (name);

        Bundle Put () => _extras ??= new Bundle ();

        public static Intent CreateChooser (Intent target, string title)
        {
            // Android puts the target in the chooser's EXTRA_INTENT extra; here it is kept in
            // ChooserTarget, so the extras hold only the title.
            var chooser = new Intent (ActionChooser) { ChooserTarget = target };
            chooser.PutExtra (ExtraTitle, title);
            return chooser;
        }
    }

    public interface IDialogInterface { void Dismiss (); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs (int which) { Which = which; }
        public int Which { get; }
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>The phone holds no media store, so every query answers an empty cursor.</summary>
        public Android.Database.ICursor Query (Android.Net.Uri uri, string [] projection, string selection, string [] selectionArgs, string sortOrder)
            => new Android.Database.EmptyCursor ();
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        internal string Name;
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The app's version, from the AndroidManifest.xml installed beside its res folder.</summary>
        public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
        {
            // packageName and flags are ignored, so any name gives this app's version; Android
            // throws NameNotFoundException for a package that is not installed.
            var manifest = XDocument.Load (Path.Combine (Device.Current.Tables.ResDir, "..", "AndroidManifest.xml")).Root;
            XNamespace android = Inflater.AndroidNs;
            return new PackageInfo { VersionName = (string)manifest.Attribute (android + "versionName"), VersionCode = (int?)manifest.Attribute (android + "versionCode") ?? 0 };
        }

        /// <summary>App activities whose intent filter takes the intent, else the phone's own apps (browser, dialer, messages, mail).</summary>
        public IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags)
        {
            // At most one match is listed and only its Name is filled; Android lists every
            // matching activity.
            var list = new List<ResolveInfo> ();
            var own = Device.Current.FindActivityFor (intent);
            if (own != null)
                list.Add (new ResolveInfo { Name = own.FullName });
            else if (Device.OutsideApp (intent) is string app)
                list.Add (new ResolveInfo { Name = app });
            return list;
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object { }
}
