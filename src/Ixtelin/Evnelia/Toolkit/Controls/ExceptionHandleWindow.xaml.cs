using System.Windows;

namespace Ixtelin.Evnelia.Toolkit.Controls
{
    public partial class ExceptionHandleWindow : Window
    {
        public ExceptionHandleWindow()
        {
            InitializeComponent();
        }
    }
}
