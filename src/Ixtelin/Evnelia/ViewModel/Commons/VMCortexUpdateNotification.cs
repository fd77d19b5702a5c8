using System;
using System.Windows;
using System.Windows.Input;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel.Commons
{
    /// <summary>
    /// The tray balloon that tells of a new version.
    /// </summary>
    public class VMCortexUpdateNotification : ViewModelBase
    {
        public VMCortexUpdateNotification()
        {
            CloseCommand = new RelayCommand(_ => Closed?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler Closed;

        /// <summary>
        /// The view showing this view model; the view sets it when it gets the view model.
        /// </summary>
        public UIElement View { get; set; }

        public ICommand CloseCommand { get; }
    }
}
