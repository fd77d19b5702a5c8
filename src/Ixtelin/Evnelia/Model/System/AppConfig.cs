/*
 * App-wide settings saved as XML; MinimizeToSystemTray stays true when the file lacks it or is
 * missing.
 */
namespace Ixtelin.Evnelia.Model.System
{
    public class AppConfig
    {
        public string UserAccount { get; set; }

        public bool AutoSignIn { get; set; }

        public bool StartWithWindows { get; set; }

        public bool MinimizeToSystemTray { get; set; } = true;
    }
}
