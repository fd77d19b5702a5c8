/*
 * P/Invoke declarations for user32, kernel32 and gdi32 that take the enums from Constants, so
 * callers pass named values. The entries marked SetLastError let a caller read
 * Marshal.GetLastWin32Error after a failure. GetWindowLong picks the 32-bit or pointer-sized
 * export at run time.
 */
using System.Runtime.InteropServices;

namespace CalsaTor.Native
{
    /// <summary>
    /// Signature of a window procedure; the native side calls it for each message sent or posted to
    /// windows of the class.
    /// </summary>
    public delegate nint WndProc(nint hWnd, uint msg, nint wParam, nint lParam);

    /// <summary>
    /// The user32, kernel32 and gdi32 calls that the console window makes.
    /// </summary>
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(nint hWnd, ShowWindowCommands nCmdShow);

        /// <summary>
        /// Waits until the target window's procedure returns and gives back its result.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        public static extern nint SendMessage(nint hWnd, WM msg, nint wParam, nint lParam);

        /// <summary>
        /// Only queues the message and returns whether queueing worked, without waiting for it to
        /// be handled.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        public static extern bool PostMessage(nint hWnd, WM msg, nint wParam, nint lParam);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        /// <summary>
        /// lpCursorName is an int so a system cursor id can be passed in place of a string.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LoadCursorW")]
        public static extern nint LoadCursor(nint hInstance, int lpCursorName);

        [DllImport("gdi32.dll")]
        public static extern nint GetStockObject(StockObjects fnObject);

        [DllImport("user32.dll", EntryPoint = "RegisterClassExW", SetLastError = true)]
        public static extern ushort RegisterClassEx(ref WNDCLASSEX lpwcx);

        /// <summary>
        /// This overload takes a class atom, e.g. the ushort that RegisterClassEx returns, widened
        /// to nint.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowExW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern nint CreateWindowEx(WSEX dwExStyle, nint lpClassAtom, string lpWindowName, WS dwStyle,
            int x, int y, int nWidth, int nHeight, nint hWndParent, nint hMenu, nint hInstance, nint lpParam);

        /// <summary>
        /// This overload takes the class name as a string.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowExW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern nint CreateWindowEx(WSEX dwExStyle, string lpClassName, string lpWindowName, WS dwStyle,
            int x, int y, int nWidth, int nHeight, nint hWndParent, nint hMenu, nint hInstance, nint lpParam);

        /// <summary>
        /// Gives the client area only, with Left and Top at 0, so Width and Height are the client
        /// size.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetClientRect(nint hWnd, out RECT lpRect);

        /// <summary>
        /// bRepaint true repaints the window after the move.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool MoveWindow(nint hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowPlacement(nint hWnd, ref WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Default handling for messages a window procedure does not handle itself.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "DefWindowProcW")]
        public static extern nint DefWindowProc(nint hWnd, WM msg, nint wParam, nint lParam);

        /// <summary>
        /// Posts WM_QUIT to the calling thread's queue, which ends its message loop.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void PostQuitMessage(int nExitCode);

        /// <summary>
        /// Lets a message through, or blocks it again in, the process's message filter, so
        /// processes of lower integrity can send it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ChangeWindowMessageFilter(uint msg, MSGFLT dwFlag);

        /// <summary>
        /// 32-bit user32 has no GetWindowLongPtrW export, so the public GetWindowLong chooses
        /// between these two.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongW", SetLastError = true)]
        private static extern nint GetWindowLong32(nint hWnd, GetWindowLongOffsets nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW", SetLastError = true)]
        private static extern nint GetWindowLongPtr64(nint hWnd, GetWindowLongOffsets nIndex);

        /// <summary>
        /// A 64-bit process needs GetWindowLongPtr for a pointer-sized value such as the HINSTANCE.
        /// </summary>
        public static nint GetWindowLong(nint hWnd, GetWindowLongOffsets nIndex)
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
            return System.IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, nIndex) : GetWindowLong32(hWnd, nIndex);
        }

        /// <summary>
        /// Length in characters, without the terminating null.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthW")]
        public static extern int GetWindowTextLength(nint hWnd);
    }
}
