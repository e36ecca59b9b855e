// Stand-in for Microsoft.AppCenter (Analytics, Crashes) on the phone stand-in: there is no App Center here, so starting it does nothing.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start (string appSecret, params Type [] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public sealed class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public sealed class Crashes { }
}

namespace Refractored.Controls { internal sealed class Placeholder { } }
namespace PCLStorage { internal sealed class Placeholder { } }
