// Stand-in for Java.Lang on the phone stand-in: the base object of every Android type and the boxed values the app uses.
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Java types without a Java peer: Handle is always zero and Boolean drops its value, unlike
    /// Xamarin.Android.
    /// </summary>
    public class Object : IJavaObject, System.IDisposable
    {
        public Object () { }
        public System.IntPtr Handle => System.IntPtr.Zero;
        public void Dispose () => Dispose (true);
        protected virtual void Dispose (bool disposing) { }
    }

    public interface ICharSequence
    {
        string ToString ();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;
        public String (string value) { _value = value ?? ""; }
        public override string ToString () => _value;
    }

    public sealed class Integer : Object
    {
        readonly int _value;
        public Integer (int value) { _value = value; }
        public static explicit operator int (Integer i) => i._value;
        public override string ToString () => _value.ToString ();
    }

    public sealed class Boolean : Object
    {
        public Boolean (bool value) { }
    }
}

namespace Java.IO { internal sealed class Placeholder { } }
namespace Java.Security { internal sealed class Placeholder { } }
