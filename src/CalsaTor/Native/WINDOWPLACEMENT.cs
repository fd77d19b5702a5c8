/*
 * Native window placement; Length must hold the struct's size before GetWindowPlacement fills the
 * rest.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace CalsaTor.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int Length;
        public int Flags;
        public ShowWindowCommands ShowCmd;
        public Point MinPosition;
        public Point MaxPosition;
        public RECT NormalPosition;
    }
}
