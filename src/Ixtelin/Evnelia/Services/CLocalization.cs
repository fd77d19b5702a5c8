/*
 * Singleton that turns the app's current language into a CultureInfo. zh_CHT maps to zh-TW and
 * every other language to en-US, and each call builds a new CultureInfo.
 */
using System.Globalization;
using System.Windows;
using Ixtelin.Evnelia.Api;
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.Services
{
    public class CLocalization
    {
        private static readonly CLocalization _instance = new CLocalization();

        public static CLocalization getInstance()
        {
            return _instance;
        }

        /// <summary>
        /// The culture of the app's current language.
        /// </summary>
        public CultureInfo getCulture()
        {
            LanguageType language = ((IApp)Application.Current).CurrentLanguageType;
            return new CultureInfo(language == LanguageType.zh_CHT ? "zh-TW" : "en-US");
        }
    }
}
