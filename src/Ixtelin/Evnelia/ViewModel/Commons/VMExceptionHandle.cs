using System;
using System.Collections.ObjectModel;
using System.Windows;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel.Commons
{
    /// <summary>
    /// The exception window's content: the exception and the files that tell more of it.
    /// </summary>
    public class VMExceptionHandle : ViewModelBase
    {
        private Exception _appException;

        public Window WindowUI { get; set; }

        public ObservableCollection<string> SupplementalFiles { get; } = new ObservableCollection<string>();

        public Exception AppException
        {
            get { return _appException; }
            set { Set(ref _appException, value); }
        }
    }
}
