// Stand-in for the cloud game-save sync: no cloud server is reached, so no sync ever runs and
// cancelling has nothing to stop.
namespace Ixtelin.Evnelia.Services.Core
{
    public class IxtelinCloudService
    {
        private static readonly IxtelinCloudService _default = new IxtelinCloudService();

        public static IxtelinCloudService Default
        {
            get { return _default; }
        }

        public void CancelSync()
        {
        }
    }
}
