namespace Ixtelin.Evnelia.Model.System
{
    public class NetworkChangedNotifyMessage
    {
        public NetworkStatus Status { get; set; }

        public bool IsManualOfflineMode { get; set; }
    }

    /// <summary>
    /// A newer version of the app is ready to install.
    /// </summary>
    public class ShowCortexUpdateNotificationMessage
    {
    }
}
