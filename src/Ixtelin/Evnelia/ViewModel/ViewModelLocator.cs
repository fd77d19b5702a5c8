using Ixtelin.Evnelia.ViewModel.Commons;
using Ixtelin.Evnelia.ViewModel.Community;
using Ixtelin.Evnelia.ViewModel.Games;

namespace Ixtelin.Evnelia.ViewModel
{
    public static class ViewModelLocator
    {
        public static VMMainWindow MainWindowVM { get; } = new VMMainWindow();

        public static VMBoostRestoreProgressTip BoostAndRestoreProgressVM { get; } = new VMBoostRestoreProgressTip();

        public static VMExceptionHandle ExceptionHandleVM { get; } = new VMExceptionHandle();

        public static VMShareFileBalloonTip ShareFileBalloonTipVM { get; } = new VMShareFileBalloonTip();

        /// <summary>
        /// A new dialog each time, so each caller attaches its own Closed handler.
        /// </summary>
        public static VMDialogWindow DialogWindowVM
        {
            get { return new VMDialogWindow(); }
        }
    }
}
