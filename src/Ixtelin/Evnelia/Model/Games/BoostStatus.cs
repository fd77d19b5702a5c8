/*
 * Bindable progress of a boost or restore. Each setter goes through ViewModelBase.Set, so a bound
 * progress tip updates as values change.
 */
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.Model.Games
{
    /// <summary>
    /// Progress of a boost or restore as the progress tip shows it; percentages run 0 to 100.
    /// </summary>
    public class BoostStatus : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the properties below; write them only through the setters so change
        /// notifications are raised.
        /// </summary>
        private BoostStatuses _status;
        private int _mainProgress;
        private int _freeRAMProgress;
        private int _suspendProcessesProgress;
        private long _freedRAM;
        private int _suspendedProcessesCount;

        /// <summary>
        /// Whether the progress belongs to a boost or to a restore.
        /// </summary>
        public BoostStatuses Status
        {
            get { return _status; }
            set { Set(ref _status, value); }
        }

        /// <summary>
        /// Overall progress, next to the separate RAM-freeing and process-suspending percentages.
        /// </summary>
        public int MainProgress
        {
            get { return _mainProgress; }
            set { Set(ref _mainProgress, value); }
        }

        public int FreeRAMProgress
        {
            get { return _freeRAMProgress; }
            set { Set(ref _freeRAMProgress, value); }
        }

        public int SuspendProcessesProgress
        {
            get { return _suspendProcessesProgress; }
            set { Set(ref _suspendProcessesProgress, value); }
        }

        public long FreedRAM
        {
            get { return _freedRAM; }
            set { Set(ref _freedRAM, value); }
        }

        /// <summary>
        /// Processes suspended so far; BoostProgressChangedEventArgs also carries a total to
        /// compare it with.
        /// </summary>
        public int SuspendedProcessesCount
        {
            get { return _suspendedProcessesCount; }
            set { Set(ref _suspendedProcessesCount, value); }
        }
    }
}
