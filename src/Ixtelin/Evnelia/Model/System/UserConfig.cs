/*
 * Per-account settings read from and saved to XML; FPSConfig starts empty rather than null for a
 * new config.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ixtelin.Evnelia.Model.System
{
    public class UserConfig
    {
        public LanguageType Language { get; set; }

        public WindowState LastWindowState { get; set; }

        public List<string> FPSConfig { get; set; } = new List<string>();
    }
}
