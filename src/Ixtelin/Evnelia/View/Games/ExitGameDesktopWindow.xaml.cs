using System.Windows;

namespace Ixtelin.Evnelia.View.Games
{
    public partial class ExitGameDesktopWindow : Window
    {
        public ExitGameDesktopWindow()
        {
            InitializeComponent();
        }
    }
}
