using System;
using Android.App;
using Android.Runtime;

namespace QuareDor
{
    /// <summary>
    /// Base of the app's application object, shared by every flavour of the app.
    /// </summary>
    public abstract class _SharedDortebexApplication : Application
    {
        protected _SharedDortebexApplication(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
        {
        }
    }
}
