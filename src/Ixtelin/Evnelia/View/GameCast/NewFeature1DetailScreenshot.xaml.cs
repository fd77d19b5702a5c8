using System.Windows.Controls;

namespace Ixtelin.Evnelia.View.GameCast
{
    public partial class NewFeature1DetailScreenshot : UserControl
    {
        public NewFeature1DetailScreenshot()
        {
            InitializeComponent();
        }
    }
}
