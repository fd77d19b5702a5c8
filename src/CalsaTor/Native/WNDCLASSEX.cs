/*
 * Window class description passed by reference to RegisterClassEx; its strings marshal as UTF-16
 * for the W entry point.
 */
using System.Runtime.InteropServices;

namespace CalsaTor.Native
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WNDCLASSEX
    {
        public uint cbSize;
        public ClassStyles style;
        /// <summary>
        /// Keep this delegate referenced while the class exists, since native code calls it for
        /// every message.
        /// </summary>
        public WndProc lpfnWndProc;
        public int cbClsExtra;
        public int cbWndExtra;
        public nint hInstance;
        public nint hIcon;
        public nint hCursor;
        public nint hbrBackground;
        public string lpszMenuName;
        public string lpszClassName;
        public nint hIconSm;
    }
}
