// Stand-in for CefSharp's global Chromium runtime (CefSharp is not served here). No runtime is
// ever started, so shutting it down has nothing to release.
namespace CefSharp
{
    public static class Cef
    {
        public static void Shutdown()
        {
        }
    }
}
