/*
 * Static helpers for the Language enum: a locale code for each language, a word-spacing test, and
 * enumeration data computed once when the type loads. Default, and any value not named in the
 * switch, maps to English.
 */
namespace ClientMV.Localization {
    using System;
    using System.Collections.Generic;
    using Sirenix.Utilities;

    public static class LanguageEx {
        public const Language Default = Language.English;

        /// <summary>
        /// Values not named below fall back to "en-US", the same as Default.
        /// </summary>
        public static string ToLocaleCode(this Language language) {
            switch (language) {
                case Language.English:
                    return "en-US";
                case Language.Korean:
                    return "ko-KR";
                case Language.Traditional_Chinese:
                    return "zh-TW";
                case Language.Simplified_Chinese:
                    return "zh-CN";
                case Language.Japanese:
                    return "ja-JP";
                case Language.German:
                    return "de-DE";
                case Language.Spanish:
                    return "es-ES";
                case Language.French:
                    return "fr-FR";
                case Language.Thai:
                    return "th-TH";
                case Language.Portuguese:
                    return "pt-BR";
                default:
                    return "en-US";
            }
        }

        /// <summary>
        /// Only the two Chinese variants count as not word-spacing. Every other value returns true,
        /// including any value not named here.
        /// </summary>
        public static bool IsWordSpacingLanguage(this Language language) {
            return language != Language.Simplified_Chinese && language != Language.Traditional_Chinese;
        }

        /// <summary>
        /// TextTranslator sizes its per-language arrays with this count and indexes them by
        /// (int)language.
        /// </summary>
        public static readonly int Count = Enum.GetValues(typeof(Language)).Length;
        public static readonly IEnumerable<Language> Values = Enum.GetValues(typeof(Language)).Convert(value => (Language)value);
        public static readonly IEnumerable<string> Names = Enum.GetNames(typeof(Language));
        /// <summary>
        /// Ten fixed labels, the same count as the languages named in ToLocaleCode.
        /// </summary>
        public static readonly string[] KoreanNames = new string[] { "영어", "한글", "중국어_번체", "중국어_간체", "일어", "독일어", "스페인어", "프랑스어", "태국어", "포르투갈어" };
    }
}
