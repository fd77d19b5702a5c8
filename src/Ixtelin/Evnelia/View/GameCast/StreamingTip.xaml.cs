using System.Windows.Controls;

namespace Ixtelin.Evnelia.View.GameCast
{
    public partial class StreamingTip : UserControl
    {
        public StreamingTip()
        {
            InitializeComponent();
        }
    }
}
