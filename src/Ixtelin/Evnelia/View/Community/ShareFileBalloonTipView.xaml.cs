using System.Windows.Controls;

namespace Ixtelin.Evnelia.View.Community
{
    public partial class ShareFileBalloonTipView : UserControl
    {
        public ShareFileBalloonTipView()
        {
            InitializeComponent();
        }
    }
}
