/*
 * Thrown when more actions wait to be dispatched to a window than are allowed.
 */
using System;

namespace CalsaTor.Exceptions
{
    public class DispatchQueueExceedLimit : InvalidOperationException
    {
        public DispatchQueueExceedLimit() : base("Too many actions wait to be dispatched to the window.")
        {
        }
    }
}
