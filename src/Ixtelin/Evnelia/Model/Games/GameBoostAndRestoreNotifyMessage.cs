/*
 * Messenger message announcing a boost or restore state; GameBoostService sets its boosted flag
 * from Boosted and Restored.
 */
namespace Ixtelin.Evnelia.Model.Games
{
    public class GameBoostAndRestoreNotifyMessage
    {
        public GameBoostAndRestoreNotifyMessage(BoostOrRestoreState state, bool isStartFromLauncher)
        {
            State = state;
            IsStartFromLauncher = isStartFromLauncher;
        }

        public BoostOrRestoreState State { get; private set; }

        public bool IsStartFromLauncher { get; private set; }

        /// <summary>
        /// Settable after construction, unlike State and IsStartFromLauncher.
        /// </summary>
        public bool IsStartingWithWindows { get; set; }
    }
}
