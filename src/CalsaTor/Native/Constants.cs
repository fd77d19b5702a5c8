/*
 * Win32 message ids, window and edit-control style bits, show commands, class styles and other
 * numeric values, typed as enums so the P/Invoke signatures in Win32 take named values instead of
 * raw numbers.
 */
using System;

namespace CalsaTor.Native
{
    public enum WM : uint
    {
        CREATE = 0x0001,
        DESTROY = 0x0002,
        SIZE = 0x0005,
        SETFOCUS = 0x0007,
        CLOSE = 0x0010,
        SHOWWINDOW = 0x0018,
        SETFONT = 0x0030,
        WINDOWPOSCHANGED = 0x0047,
        /// <summary>
        /// EM_ and BM_ values are messages for edit and button controls, kept with the window
        /// messages so SendMessage accepts them as WM.
        /// </summary>
        EM_SETSEL = 0x00B1,
        EM_REPLACESEL = 0x00C2,
        EM_LIMITTEXT = 0x00C5,
        BM_GETCHECK = 0x00F0,
        COMMAND = 0x0111,
        /// <summary>
        /// WM_APP + 1, one of the custom messages that AllowCustomMessage admits.
        /// </summary>
        CT_INVOKE_DISPATCH = 0x8001,
    }

    /// <summary>
    /// Style bits combine with |, e.g. WS_CHILD | WS_VISIBLE | ES_MULTILINE gives 0x50000004.
    /// </summary>
    [Flags]
    public enum WS : uint
    {
        ES_CENTER = 0x0001,
        ES_RIGHT = 0x0002,
        ES_MULTILINE = 0x0004,
        ES_AUTOVSCROLL = 0x0040,
        ES_READONLY = 0x0800,
        WS_OVERLAPPEDWINDOW = 0x00CF0000,
        WS_VSCROLL = 0x00200000,
        WS_VISIBLE = 0x10000000,
        WS_CHILD = 0x40000000,
    }

    [Flags]
    public enum WSEX : uint
    {
        WS_EX_LEFT = 0x0000,
        WS_EX_OVERLAPPEDWINDOW = 0x0300,
    }

    public enum ShowWindowCommands
    {
        Hide = 0,
        Normal = 1,
        ShowMinimized = 2,
        Maximize = 3,
        ShowNoActivate = 4,
        Show = 5,
        Minimize = 6,
        ShowMinNoActive = 7,
        ShowNA = 8,
        Restore = 9,
        ShowDefault = 10,
        ForceMinimize = 11,
    }

    [Flags]
    public enum ClassStyles : uint
    {
        VerticalRedraw = 0x0001,
        HorizontalRedraw = 0x0002,
    }

    public enum StockObjects
    {
        WHITE_BRUSH = 0,
    }

    /// <summary>
    /// ADD lets a message through the process's message filter and REMOVE blocks it again, passed
    /// to ChangeWindowMessageFilter.
    /// </summary>
    public enum MSGFLT : uint
    {
        ADD = 1,
        REMOVE = 2,
    }

    public enum GetWindowLongOffsets
    {
        /// <summary>
        /// Negative offset read through Win32.GetWindowLong; -6 selects the window's instance
        /// handle.
        /// </summary>
        GWL_HINSTANCE = -6,
    }
}
