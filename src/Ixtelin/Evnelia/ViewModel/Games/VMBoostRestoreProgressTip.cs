using Ixtelin.Evnelia.Model.Games;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel.Games
{
    public class VMBoostRestoreProgressTip : ViewModelBase
    {
        private bool _isAnimationEnabled;
        private BoostStatus _boostStatus = new BoostStatus();

        public bool IsAnimationEnabled
        {
            get { return _isAnimationEnabled; }
            set { Set(ref _isAnimationEnabled, value); }
        }

        public BoostStatus BoostStatus
        {
            get { return _boostStatus; }
            set { Set(ref _boostStatus, value); }
        }
    }
}
