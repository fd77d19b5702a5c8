using System.Windows.Controls;

namespace Ixtelin.Evnelia.View.GameCast
{
    public partial class NewFeature1SimpleScreenshot : UserControl
    {
        public NewFeature1SimpleScreenshot()
        {
            InitializeComponent();
        }
    }
}
