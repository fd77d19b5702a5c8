// Stand-in for the gamepad input: no gamepad library is here, so no pad is watched.
namespace Ixtelin.Evnelia.Services.System
{
    public static class Gamepad
    {
        public static void Initialize()
        {
        }
    }
}
