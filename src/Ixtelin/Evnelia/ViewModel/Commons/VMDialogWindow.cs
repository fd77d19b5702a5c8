using System;
using System.Windows;
using System.Windows.Input;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.WPF.Library.MVVM;
using Ixtelin.WPF.Library.MVVM.Threading;

namespace Ixtelin.Evnelia.ViewModel.Commons
{
    /// <summary>
    /// A message with a confirm and an optional cancel button, shown over the main window.
    /// </summary>
    public class VMDialogWindow : ViewModelBase
    {
        public VMDialogWindow()
        {
            ConfirmCommand = new RelayCommand(_ => Close(DialogResult.OK));
            CancelCommand = new RelayCommand(_ => Close(DialogResult.Cancel));
        }

        public event EventHandler<DialogClosedEventArgs> Closed;

        public string Caption { get; set; }

        public string Content { get; set; }

        public string CancelButtonContent { get; set; }

        public string ConfirmButtonContent { get; set; }

        public bool ShowCancelButton { get; set; }

        public ICommand ConfirmCommand { get; }

        public ICommand CancelCommand { get; }

        public void Show()
        {
            ViewModelLocator.MainWindowVM.ShowModalWindow(this, true, null);
            DispatcherHelper.Invoke(() => AppCommands.Show.Execute(null, Application.Current.MainWindow));
        }

        private void Close(DialogResult result)
        {
            ViewModelLocator.MainWindowVM.CloseModalWindow(this);
            Closed?.Invoke(this, new DialogClosedEventArgs(result));
        }
    }
}
