/*
 * Carries a window's new show state to handlers of a state-change event.
 */
using System;
using CalsaTor.Native;

namespace CalsaTor.Events
{
    public class WndStateArgs : EventArgs
    {
        public WndStateArgs(ShowWindowCommands state)
        {
            State = state;
        }

        public ShowWindowCommands State { get; }
    }
}
