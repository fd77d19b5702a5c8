using System;

namespace Ixtelin.Evnelia.Services.System
{
    public class StreamingTipStatusChangedEventArgs : EventArgs
    {
        public bool IsShowTip { get; set; }
    }

    /// <summary>
    /// Tells the tray whether the tip of a running game stream is to be shown.
    /// </summary>
    public class StreamingStatusShower
    {
        private static readonly StreamingStatusShower _instance = new StreamingStatusShower();

        public static StreamingStatusShower Instance
        {
            get { return _instance; }
        }

        public event EventHandler<StreamingTipStatusChangedEventArgs> OnTipStatusChanged;
    }
}
