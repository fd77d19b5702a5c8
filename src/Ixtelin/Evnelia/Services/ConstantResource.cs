using System;
using System.IO;

namespace Ixtelin.Evnelia.Services
{
    public static class ConstantResource
    {
        /// <summary>
        /// The Config folder shipped beside the exe.
        /// </summary>
        public static readonly string ConfigDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");

        /// <summary>
        /// The user's data folder: configs, the game list and the usage records.
        /// </summary>
        public static readonly string UserDataDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ixtelin", "MelraZo");

        public static readonly string AppConfigFilePath = Path.Combine(UserDataDirectory, "AppConfig.xml");

        /// <summary>
        /// The account whose user config is read and saved.
        /// </summary>
        public static string CurrentUserAccount { get; set; }
    }
}
