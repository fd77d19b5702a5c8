// Stand-in for the VR runtime service: no VR runtime is installed here, so initializing finds it
// unavailable and the install check has nothing to do.
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.Services.VR
{
    public class VRService
    {
        private static readonly VRService _default = new VRService();

        public static VRService Default
        {
            get { return _default; }
        }

        public VRServiceStatuses RemoteStatus { get; private set; }

        public bool IsUncompletedTaskChecked { get; private set; }

        public Task RemoteInitAsync()
        {
            RemoteStatus = VRServiceStatuses.Unavailable;
            return Task.CompletedTask;
        }

        public void CheckInstallationAndUpdating()
        {
            IsUncompletedTaskChecked = true;
        }
    }
}
