/*
 * Startup stages that AppCoreService.Status reports through its change message.
 */
namespace Ixtelin.Evnelia.Model.Core
{
    public enum AppCoreStatuses
    {
        AppStarting,
        AppInitialized,
    }
}
