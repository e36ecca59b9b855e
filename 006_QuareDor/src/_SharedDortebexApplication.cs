using System;
using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace QuareDor
{
    /// <summary>
    /// Process-wide setup shared by every flavour of the app, run before the app builds its
    /// services.
    /// </summary>
    public abstract class _SharedDortebexApplication : Application
    {
        protected _SharedDortebexApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Plugins that need the foreground activity (photo picks) read it from here.
            CrossCurrentActivity.Current.Init(this);
        }
    }
}
