// Stand-in for the installer bootstrapper: the prerequisites it installs and the installer it
// runs are not here, so it has nothing to install or run.
namespace Ixtelin.Evnelia.Services.WindowsSystem
{
    public static class BootstrapperService
    {
        public static void Install()
        {
        }

        public static void RunNone()
        {
        }
    }
}
