/*
 * Thrown when an operation targets a window that has already closed.
 */
using System;

namespace CalsaTor.Exceptions
{
    public class WindowClosedException : InvalidOperationException
    {
        public WindowClosedException() : base("The window is closed.")
        {
        }
    }
}
