using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel
{
    /// <summary>
    /// A navigation level: the page it shows, one of TPage.
    /// </summary>
    public class VMNavigation<TPage> : ViewModelBase
    {
        private TPage _currentPageID;

        public TPage CurrentPageID
        {
            get { return _currentPageID; }
            private set { Set(ref _currentPageID, value); }
        }

        public void NavigateTo(TPage page)
        {
            CurrentPageID = page;
        }
    }
}
