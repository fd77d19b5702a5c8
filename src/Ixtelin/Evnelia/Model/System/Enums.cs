/*
 * Small enums for dialog results, tray icon, network, sounds, navigation and VR service status.
 */
namespace Ixtelin.Evnelia.Model.System
{
    public enum DialogResult
    {
        OK,
        Cancel,
    }

    /// <summary>
    /// The lowest active value decides the tray icon, so Normal is the highest.
    /// </summary>
    public enum TrayIconState
    {
        /// <summary>
        /// Declaration order sets the values 0 to 3, so e.g. Offline beats Boosted; reordering
        /// changes which state wins.
        /// </summary>
        Offline,
        SyncingGameSave,
        Boosted,
        Normal,
    }

    public enum NetworkStatus
    {
        Online,
        Offline,
    }

    public enum SoundType
    {
        /// <summary>
        /// PlaySoundService looks up a wav named after the member, e.g. ControlClick.wav, so
        /// renaming one needs its file renamed.
        /// </summary>
        ControlClick,
        ControlHover,
    }

    public enum MainNavigationType
    {
        Games,
        Deals,
        Utilities,
        Comet,
        GameCast,
    }

    public enum GamesNavigationType
    {
        GameList,
        SyncSaveGames,
    }

    public enum UtilitiesNavigationType
    {
        Boost,
        Diagnose,
        Tweak,
        Defrag,
    }

    public enum VRServiceStatuses
    {
        Uninitialized,
        Unavailable,
        Ready,
    }
}
