using System;
using System.Windows.Input;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel.Community
{
    /// <summary>
    /// The tray balloon that tells of a shared file.
    /// </summary>
    public class VMShareFileBalloonTip : ViewModelBase
    {
        private string _shareFileTip;

        public VMShareFileBalloonTip()
        {
            CloseCommand = new RelayCommand(_ => CloseTip?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler CloseTip;

        public string ShareFileTip
        {
            get { return _shareFileTip; }
            set { Set(ref _shareFileTip, value); }
        }

        public ICommand CloseCommand { get; }
    }
}
