// Stand-in for Android.OS on the phone stand-in: Bundle as a typed dictionary, the build version and the window token type.
using System.Collections.Generic;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object> ();

        public Bundle () { }
        public Bundle (Bundle b) { if (b != null) PutAll (b); }

        public bool ContainsKey (string key) => Values.ContainsKey (key);
        internal void PutAll (Bundle b) { foreach (var kv in b.Values) Values [kv.Key] = kv.Value; }
        internal object GetRaw (string key) => Values.TryGetValue (key, out var v) ? v : null;

        public void PutString (string key, string value) => Values [key] = value;
        public void PutInt (string key, int value) => Values [key] = value;
        public void PutLong (string key, long value) => Values [key] = value;
        public void PutBoolean (string key, bool value) => Values [key] = value;

        public string GetString (string key) => GetString (key, null);
        public string GetString (string key, string defaultValue) => Values.TryGetValue (key, out var v) && v is string s ? s : defaultValue;
        public int GetInt (string key, int defaultValue = 0) => GetRaw (key) is int i ? i : defaultValue;
        /// <summary>
        /// A stored int is widened to long here; Android's getLong gives the default for a value
        /// stored as int.
        /// </summary>
        public long GetLong (string key, long defaultValue = 0) => GetRaw (key) switch { long l => l, int i => i, _ => defaultValue };
        public bool GetBoolean (string key, bool defaultValue = false) => GetRaw (key) is bool b ? b : defaultValue;
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29, R = 30
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always R (30); Android reports the device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    public interface IBinder { }

    internal sealed class WindowToken : Java.Lang.Object, IBinder { }
}
