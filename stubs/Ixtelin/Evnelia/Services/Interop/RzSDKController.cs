// Stand-in for the device SDK: no device or SDK is here, so shutting it down has nothing to
// release.
using System.Threading.Tasks;

namespace Ixtelin.Evnelia.Services.Interop
{
    public static class RzSDKController
    {
        public static Task ShutdownIxtelinSDKAsync()
        {
            return Task.CompletedTask;
        }
    }
}
