/*
 * Routed commands for showing, hiding, closing and sizing the window. Each is one shared static
 * instance, so bindings and handlers refer to the same object.
 */
using System.Windows.Input;

namespace Ixtelin.Evnelia.Model.System
{
    /// <summary>
    /// The window commands; MainWindow binds them.
    /// </summary>
    public static class AppCommands
    {
        /// <summary>
        /// Each command is named after its field and owned by AppCommands; the names stay distinct
        /// so the commands can be told apart.
        /// </summary>
        public static readonly RoutedCommand Show = new RoutedCommand("Show", typeof(AppCommands));
        public static readonly RoutedCommand Hide = new RoutedCommand("Hide", typeof(AppCommands));
        public static readonly RoutedCommand Close = new RoutedCommand("Close", typeof(AppCommands));
        public static readonly RoutedCommand CloseWithTip = new RoutedCommand("CloseWithTip", typeof(AppCommands));
        public static readonly RoutedCommand Minimize = new RoutedCommand("Minimize", typeof(AppCommands));
        public static readonly RoutedCommand Maximize = new RoutedCommand("Maximize", typeof(AppCommands));
        public static readonly RoutedCommand Normal = new RoutedCommand("Normal", typeof(AppCommands));
    }
}
