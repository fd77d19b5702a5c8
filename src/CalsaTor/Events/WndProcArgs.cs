using System;

namespace CalsaTor.Events
{
    public class WndProcArgs : EventArgs
    {
        public WndProcArgs(nint hWnd, uint msg, nint wParam, nint lParam)
        {
            HWnd = hWnd;
            Msg = msg;
            WParam = wParam;
            LParam = lParam;
        }

        public nint HWnd { get; }
        public uint Msg { get; }
        public nint WParam { get; }
        public nint LParam { get; }

        /// <summary>
        /// Set by a subscriber that handled the message; Return is then the window procedure's result.
        /// </summary>
        public bool Handle { get; set; }
        public nint Return { get; set; }
    }
}
