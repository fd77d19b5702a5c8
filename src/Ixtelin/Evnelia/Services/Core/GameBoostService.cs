using System;
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.Games;

namespace Ixtelin.Evnelia.Services.Core
{
    /// <summary>
    /// The boost state of the PC. A boost is started from the game pages, which this client does
    /// not hold, so no boost is ever active here and a restore has nothing to resume: it reports
    /// itself complete at once.
    /// </summary>
    public class GameBoostService : IGameBoostService
    {
        public event EventHandler<BoostProgressChangedEventArgs> BoostProgressChanged;

        public bool CheckIsBoosted()
        {
            return false;
        }

        public bool CheckGameDesktopEnable()
        {
            return false;
        }

        public Task RestoreAsync()
        {
            BoostProgressChanged?.Invoke(this, new BoostProgressChangedEventArgs
            {
                MainProgress = 100,
                FreeRAMProgress = 100,
                SuspendProcessesProgress = 100
            });
            return Task.CompletedTask;
        }
    }
}
