/*
 * Tracks whether the PC is boosted and lets callers end a boost. The flag changes only on Boosted
 * and Restored messages and on RestoreAsync.
 */
using System;
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.Games;
using Ixtelin.WPF.Library.MVVM.Messaging;

namespace Ixtelin.Evnelia.Services.Core
{
    /// <summary>
    /// The boost state of the PC, as the boost and restore messages report it. A restore reports
    /// itself complete at once and ends the boost.
    /// </summary>
    public class GameBoostService : IGameBoostService
    {
        /// <summary>
        /// volatile because the Messenger callback and RestoreAsync may write it on threads other
        /// than the one CheckIsBoosted reads on.
        /// </summary>
        private volatile bool _isBoosted;

        public GameBoostService()
        {
            // Registered with this instance as recipient; other states such as Boosting or
            // Restoring leave the flag as it is.
            Messenger.Default.Register<GameBoostAndRestoreNotifyMessage>(this, msg =>
            {
                if (msg.State == BoostOrRestoreState.Boosted)
                {
                    _isBoosted = true;
                }
                else if (msg.State == BoostOrRestoreState.Restored)
                {
                    _isBoosted = false;
                }
            });
        }

        public event EventHandler<BoostProgressChangedEventArgs> BoostProgressChanged;

        public bool CheckIsBoosted()
        {
            return _isBoosted;
        }

        public bool CheckGameDesktopEnable()
        {
            // Always false here.
            return false;
        }

        public Task RestoreAsync()
        {
            // Raised synchronously on the caller's thread before the task is returned; the null
            // check lets it run with no subscribers.
            BoostProgressChanged?.Invoke(this, new BoostProgressChangedEventArgs
            {
                MainProgress = 100,
                FreeRAMProgress = 100,
                SuspendProcessesProgress = 100
            });
            _isBoosted = false;
            // An already-completed task, so awaiting it continues at once.
            return Task.CompletedTask;
        }
    }
}
