using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Evnelia.Services.WindowsSystem
{
    public static class KeyboardProxy
    {
        private static bool _isInitialized;

        /// <summary>
        /// An arrow key pressed while a window itself holds the focus (after a click beside its
        /// controls) starts key navigation at its first control.
        /// </summary>
        public static void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;
            EventManager.RegisterClassHandler(typeof(Window), Keyboard.KeyDownEvent, new KeyEventHandler((s, e) =>
            {
                if (e.OriginalSource == s && (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right))
                {
                    NavigationProxy.Navigate((Window)s, false);
                    e.Handled = true;
                }
            }));
        }
    }
}
