// Stand-in for CefSharp's WPF browser control (CefSharp is not served here). The client only
// checks whether keyboard focus is in a browser; no page can be shown.
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
    }
}
