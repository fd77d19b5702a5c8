using System.Collections.Generic;

namespace Ixtelin.Evnelia.Services.System
{
    /// <summary>
    /// The in-game FPS overlay's settings, which the user config stores at exit.
    /// </summary>
    public static class FPSConfigManager
    {
        private static readonly List<string> _configs = new List<string>();

        public static List<string> GetAllConfig()
        {
            return new List<string>(_configs);
        }
    }
}
