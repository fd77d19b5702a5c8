// Stand-in for the codec download: no download server is reached, so a missing OpenH264 library
// is never fetched and no download completes.
using System;

namespace Ixtelin.Evnelia.ActivationInfoService
{
    public class ComponentsDiagnoseManager
    {
        private static readonly ComponentsDiagnoseManager _instance = new ComponentsDiagnoseManager();

        public static ComponentsDiagnoseManager Instance
        {
            get { return _instance; }
        }

        public event EventHandler ComponentDownloadCompleted;

        public void DiagnoseOpenH264(string downloadUrl, string targetDirectory)
        {
        }
    }
}
