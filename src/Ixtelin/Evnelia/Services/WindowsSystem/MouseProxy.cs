using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Evnelia.Services.WindowsSystem
{
    public static class MouseProxy
    {
        private static bool _isInitialized;

        /// <summary>
        /// A left click on the background of any of the app's windows hands focus to that window.
        /// </summary>
        public static void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;
            EventManager.RegisterClassHandler(typeof(Window), UIElement.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler((s, e) => NavigationProxy.Navigate((Window)s, true)));
        }
    }
}
