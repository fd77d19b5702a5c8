/*
 * Carries whether a window became visible or hidden to an event's handlers.
 */
using System;

namespace CalsaTor.Events
{
    public class WndVisibleArgs : EventArgs
    {
        public WndVisibleArgs(bool isVisible)
        {
            IsVisible = isVisible;
        }

        public bool IsVisible { get; }
    }
}
