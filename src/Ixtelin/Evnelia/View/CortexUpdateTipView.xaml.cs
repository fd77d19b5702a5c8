using System.Windows;
using System.Windows.Controls;
using Ixtelin.Evnelia.ViewModel.Commons;

namespace Ixtelin.Evnelia.View
{
    public partial class CortexUpdateTipView : UserControl
    {
        public CortexUpdateTipView()
        {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = e.NewValue as VMCortexUpdateNotification;
            if (vm != null)
            {
                vm.View = this;
            }
        }
    }
}
