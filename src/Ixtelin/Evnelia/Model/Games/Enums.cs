/*
 * States and statuses of boost and restore, plus the game-save sync state.
 */
namespace Ixtelin.Evnelia.Model.Games
{
    /// <summary>
    /// GameBoostService acts on Boosted and Restored only.
    /// </summary>
    public enum BoostOrRestoreState
    {
        Done,
        Boosting,
        Boosted,
        Restore,
        Restoring,
        Restored,
    }

    public enum BoostStatuses
    {
        Boosting,
        Restoring,
    }

    public enum GameSaveSyncState
    {
        Syncing,
        Comlete,
    }
}
