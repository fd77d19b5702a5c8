using System.Windows;

namespace Ixtelin.Evnelia.View
{
    public partial class SystemTrayWindow : Window
    {
        public SystemTrayWindow()
        {
            InitializeComponent();
        }
    }
}
