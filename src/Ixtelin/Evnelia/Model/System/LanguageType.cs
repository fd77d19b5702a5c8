using System.Globalization;

namespace Ixtelin.Evnelia.Model.System
{
    /// <summary>
    /// Each member has its Resources\Langs\LangResource.&lt;member&gt;.xaml.
    /// </summary>
    public enum LanguageType
    {
        en_US,
        zh_CHT,
    }

    public static class LanguageTypeExtensions
    {
        /// <summary>
        /// Traditional Chinese cultures (Taiwan, Hong Kong, Macao, zh-Hant) give zh_CHT, any other
        /// culture English.
        /// </summary>
        public static LanguageType ToLanguage(this CultureInfo culture)
        {
            switch (culture.Name)
            {
                case "zh-TW":
                case "zh-HK":
                case "zh-MO":
                case "zh-Hant":
                case "zh-CHT":
                    return LanguageType.zh_CHT;
                default:
                    return LanguageType.en_US;
            }
        }
    }
}
