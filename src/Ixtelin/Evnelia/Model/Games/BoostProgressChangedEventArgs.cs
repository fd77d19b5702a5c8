/*
 * Step-by-step progress of a boost or restore, raised by BoostProgressChanged; GameBoostService's
 * restore reports all three percentages at 100.
 */
using System;

namespace Ixtelin.Evnelia.Model.Games
{
    public class BoostProgressChangedEventArgs : EventArgs
    {
        public int MainProgress { get; set; }

        public int FreeRAMProgress { get; set; }

        public int SuspendProcessesProgress { get; set; }

        public long FreedRAM { get; set; }

        public int SuspendedProcessesCount { get; set; }

        public int TotalSuspendedProcessesCount { get; set; }
    }
}
