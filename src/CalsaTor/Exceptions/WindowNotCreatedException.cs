/*
 * Thrown when an operation needs a window that has not been created yet.
 */
using System;

namespace CalsaTor.Exceptions
{
    public class WindowNotCreatedException : InvalidOperationException
    {
        public WindowNotCreatedException() : base("The window has not been created.")
        {
        }
    }
}
