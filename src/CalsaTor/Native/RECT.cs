/*
 * Native rectangle given by its edges; Width and Height derive from them, e.g. Left 10 and Right
 * 110 give Width 100.
 */
using System.Runtime.InteropServices;

namespace CalsaTor.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width => Right - Left;
        public int Height => Bottom - Top;
    }
}
