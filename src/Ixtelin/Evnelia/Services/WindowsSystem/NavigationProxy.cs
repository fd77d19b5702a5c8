using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Evnelia.Services.WindowsSystem
{
    /// <summary>
    /// Moves keyboard focus as the user switches between the mouse and the keys.
    /// </summary>
    public static class NavigationProxy
    {
        /// <summary>
        /// By mouse, focus goes to the window itself, so no control keeps its focus mark after a
        /// click beside it; by keys, navigation starts at the window's first control.
        /// </summary>
        public static void Navigate(Window window, bool isMouse)
        {
            if (isMouse)
            {
                Keyboard.Focus(window);
            }
            else
            {
                window.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }
    }
}
