using System.Windows;

namespace Ixtelin.Evnelia.View
{
    public partial class SuspensionWindow : Window
    {
        public SuspensionWindow()
        {
            InitializeComponent();
        }
    }
}
