// Stand-in for Android.Runtime and the Android root namespace on the phone stand-in: JNI plumbing reduced to plain casts.
using System;

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage (AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        /// <summary>Like Xamarin's JavaCast: the object must already be a TResult, else InvalidCastException.</summary>
        public static TResult JavaCast<TResult> (this IJavaObject instance) where TResult : class, IJavaObject
        {
            if (instance == null) return null;
            return instance as TResult ?? throw new InvalidCastException ($"Unable to convert instance of type '{instance.GetType ().FullName}' to type '{typeof (TResult).FullName}'.");
        }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public sealed class Id
        {
            public const int Home = 16908332;
        }
    }
}
