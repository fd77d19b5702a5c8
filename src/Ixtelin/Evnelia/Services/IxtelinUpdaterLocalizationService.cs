using Ixtelin.Evnelia.Model.System;
using Microsoft.Win32;

namespace Ixtelin.Evnelia.Services
{
    public static class IxtelinUpdaterLocalizationService
    {
        /// <summary>
        /// The updater reads the app's language from HKCU\SOFTWARE\Ixtelin\Updater, value Language.
        /// </summary>
        public static void UpdateLocalizationRegistryKey(LanguageType languageType)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Ixtelin\Updater"))
            {
                key.SetValue("Language", languageType.ToString());
            }
        }
    }
}
