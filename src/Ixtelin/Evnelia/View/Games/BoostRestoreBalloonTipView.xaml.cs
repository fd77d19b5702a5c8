using System.Windows.Controls;

namespace Ixtelin.Evnelia.View.Games
{
    public partial class BoostRestoreBalloonTipView : UserControl
    {
        public BoostRestoreBalloonTipView()
        {
            InitializeComponent();
        }
    }
}
