using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// Reads and saves the app config and the current account's user config as XML files in the
    /// user's data folder. A missing file reads as a new config.
    /// </summary>
    public static class ConfigService
    {
        private static string UserDirectory
        {
            get { return Path.Combine(ConstantResource.UserDataDirectory, ConstantResource.CurrentUserAccount); }
        }

        public static Task<AppConfig> ReadAppConfigAsync()
        {
            return Task.Run(() => Read<AppConfig>(ConstantResource.AppConfigFilePath));
        }

        public static Task SaveAppConfigAsync(AppConfig config)
        {
            return Task.Run(() => Save(config, ConstantResource.AppConfigFilePath));
        }

        public static Task<UserConfig> ReadUserConfigAsync()
        {
            return Task.Run(() => Read<UserConfig>(Path.Combine(UserDirectory, "UserConfig.xml")));
        }

        public static Task SaveUserConfigAsync(UserConfig config)
        {
            return Task.Run(() => Save(config, Path.Combine(UserDirectory, "UserConfig.xml")));
        }

        public static Task SaveUserProfileAsync(object profile)
        {
            return Task.Run(() => Save(profile, Path.Combine(UserDirectory, "UserProfile.xml")));
        }

        /// <summary>
        /// The XML file's object; a new one when the file is missing.
        /// </summary>
        internal static T Read<T>(string path) where T : new()
        {
            if (!File.Exists(path))
            {
                return new T();
            }
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        private static void Save(object config, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(config.GetType()).Serialize(stream, config);
            }
        }
    }
}
