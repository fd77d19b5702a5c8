// Stand-in for the analytics hit tracker: no analytics server is reached. Each hit is written to
// the app's log instead, with the version it was initialized with.
using System.Threading.Tasks;
using Ixtelin.Evnelia.Services;

namespace MelraZo.GoogleAnalytics
{
    public class CortexGAHitsTracker
    {
        private static readonly CortexGAHitsTracker _instance = new CortexGAHitsTracker();
        private string _appVersion;

        public static CortexGAHitsTracker Instance
        {
            get { return _instance; }
        }

        public void Initialize(string appVersion, int maxQueuedHits)
        {
            _appVersion = appVersion;
        }

        public Task SendStartCortexWithAutoBootHitAsync()
        {
            return SendHitAsync("start with auto boot");
        }

        public Task SendStartCortexWithManualHitAsync()
        {
            return SendHitAsync("start manually");
        }

        public Task SendExitCortexWithManualHitAsync()
        {
            return SendHitAsync("exit manually");
        }

        private Task SendHitAsync(string hit)
        {
            UtilityHelper.PrintLog(string.Format("[Analytics] {0}, version {1}", hit, _appVersion));
            return Task.CompletedTask;
        }
    }
}
