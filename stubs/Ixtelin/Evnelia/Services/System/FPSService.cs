// Stand-in for the in-game FPS overlay: no overlay is injected into games here, so cleaning up
// has nothing to remove.
using System.Threading.Tasks;

namespace Ixtelin.Evnelia.Services.System
{
    public class FPSService
    {
        private static readonly FPSService _instance = new FPSService();

        public static FPSService Instance
        {
            get { return _instance; }
        }

        public Task CleanupAsync()
        {
            return Task.CompletedTask;
        }
    }
}
