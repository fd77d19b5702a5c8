using System.Runtime.InteropServices;

namespace Ixtelin.WPF.Library
{
    public static class ThemeProxy
    {
        [DllImport("uxtheme.dll")]
        private static extern void SetThemeAppProperties(int flags);

        /// <summary>
        /// Turns the system visual styles off for this process, so the app's own styles are not
        /// mixed with the theme of the running Windows version.
        /// </summary>
        public static void Disable()
        {
            SetThemeAppProperties(0);
        }
    }
}
