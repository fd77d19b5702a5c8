using CefSharp;

namespace MelraZo.Helper
{
    public static class Chromium
    {
        /// <summary>
        /// Shuts the embedded browser runtime down before the process ends.
        /// </summary>
        public static void ShutdownCef()
        {
            Cef.Shutdown();
        }
    }
}
