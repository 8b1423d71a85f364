/*
 * Resolves Unity fonts by font category and language, loads them from an asset bundle or
 * Resources, and caches one font per category. When nothing loads, it falls back to a dynamic font
 * built from OS fonts. Initialize switches both the default-font naming and the loading to the
 * bundle path, and warms the cache for the target language. Lookups flow from FindFont through
 * FindFontInternal and GetFont to LoadFont, and FindFontEnum maps font names back to categories.
 * Fix rewrites capital I's for the comics font, and CheckDefaultFont swaps the font on a Text
 * whose font is in the BMDOHYEON category.
 */
using IxmeZa;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ClientMV.Data;
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;
using static ClientMV.Localization.FontEnum;

namespace ClientMV.Localization
{
    public static class FontManager
    {
        /// <summary>
        /// Built once from the OS font list and reused after that.
        /// </summary>
        private static Font errorFont;
        /// <summary>
        /// Keyed by category, not by name. All five default-font names share the Default slot, so
        /// only one of them is cached at a time.
        /// </summary>
        private static Dictionary<FontEnum, Font> fontDictionary = new Dictionary<FontEnum, Font>();
        /// <summary>
        /// Until Initialize runs, loads use Resources only and default names follow the second,
        /// narrower table.
        /// </summary>
        private static bool isAssetBundleLoaded = false;
        
        public static void Initialize()
        {
            // The flag must be set before the warm-up call, so that the warm-up resolves the
            // bundle font name and loads it from the bundle.
            isAssetBundleLoaded = true;
            GetDefaultFont(DB.LocalizationDataRepository.TargetLanguage);
        }

        /// <summary>
        /// Every branch ends in the OS error font when the named font cannot be loaded, so this
        /// method does not return null.
        /// </summary>
        private static Font FindFontInternal(FontEnum fontEnum, Language language)
        {
            switch (fontEnum)
            {
                case AmericanCaptain:
                    return GetFont("American Captain") ?? GetErrorFont();
                case BMDOHYEON:
                    // This category gives BMDOHYEON_ttf only for Korean and English. Other
                    // languages get their default font instead.
                    return GetOtherEnKrFont(language) ?? GetErrorFont();
                case AnimeAce2:
                    return GetFont("AnimeAce2_reg") ?? GetErrorFont();
                case Default:
                    return GetDefaultFont(language) ?? GetErrorFont();
                default:
                    return GetErrorFont();
            }
        }

        private static Font GetDefaultFont(Language language)
        {
            var fontName = GetDefaultFontName(language);
            return GetFont(fontName);
        }

        /// <summary>
        /// Before Initialize, Japanese and Simplified Chinese fall back to the Traditional Chinese
        /// CJK name. Afterwards each gets its own: Japanese gives NotoSansCJKtc-Medium before and
        /// NotoSansCJKjp-Medium after. Unlisted languages get NotoSans-Medium.
        /// </summary>
        public static string GetDefaultFontName(Language language)
        {
            if (isAssetBundleLoaded)
            {
                switch (language)
                {
                    case Language.Japanese:
                        return "NotoSansCJKjp-Medium";
                    case Language.Simplified_Chinese:
                        return "NotoSansCJKsc-Medium";
                    case Language.Korean:
                    case Language.Traditional_Chinese:
                        return "NotoSansCJKtc-Medium";

                    case Language.Thai:
                        return "RSU_BOLD";

                    case Language.English:
                    case Language.German:
                    case Language.Spanish:
                    case Language.French:
                    case Language.Portuguese:
                    default:
                        return "NotoSans-Medium";
                }
            }

            switch (language)
            {
                case Language.Korean:
                case Language.Traditional_Chinese:
                case Language.Simplified_Chinese:
                case Language.Japanese:
                    return "NotoSansCJKtc-Medium";

                case Language.Thai:
                    return "RSU_BOLD";

                case Language.English:
                case Language.German:
                case Language.Spanish:
                case Language.French:
                case Language.Portuguese:
                default:
                    return "NotoSans-Medium";
            }
        }

        private static Font GetOtherEnKrFont(Language language)
        {
            switch (language)
            {
                case Language.Korean:
                case Language.English:
                    return GetFont("BMDOHYEON_ttf");
                default:
                    return GetDefaultFont(language);
            }
        }

        /// <summary>
        /// A cache hit also needs the cached font's name to match. For example, if NotoSans-Medium
        /// is cached under Default and RSU_BOLD is requested, RSU_BOLD also maps to Default but the
        /// names differ, so RSU_BOLD is loaded and replaces the cached font. A failed load returns
        /// null and leaves the cache unchanged.
        /// </summary>
        private static Font GetFont(string fontName)
        {
            var fontEnum = FindFontEnum(fontName);
            if (!fontDictionary.ContainsKey(fontEnum))
            {
                var font = LoadFont(fontName);
                if (!font)
                    return null;
                fontDictionary.Add(fontEnum, font);
            }
            else if (fontDictionary[fontEnum].name != fontName)
            {
                var font = LoadFont(fontName);
                if (!font)
                    return null;
                fontDictionary[fontEnum] = font;
            }
            return fontDictionary[fontEnum];
        }

        /// <summary>
        /// After Initialize, the bundle is tried first. Resources with the same Fonts/ path is the
        /// fallback for a missing bundle font and the only source before Initialize.
        /// </summary>
        private static Font LoadFont(string fontName)
        {
            var font = null as Font;

            var loadName = $"Fonts/{fontName}";
            if (isAssetBundleLoaded)
            {
                font = IxmeZa.BundleResources.Load<Font>(loadName);
            }

            if (font)
            {
                return font;
            }
            return UnityEngine.Resources.Load<Font>(loadName);
        }
        
        /// <summary>
        /// The font is built at size 1 from the full list of installed OS font names. An error is
        /// logged if that list is empty, and a warning is logged each time the font is built.
        /// </summary>
        private static Font GetErrorFont()
        {
            if (!errorFont)
            {
                var osfonts = Font.GetOSInstalledFontNames();
                if (osfonts.Length == 0)
                    Debug.LogError("OS에 설치된 폰트가 없습니다. 뭔가 이상합니다.");

                Debug.LogWarning("Font를 찾을 수 없어서 OS 폰트로 대체됩니다. 글자의 크기와 모양이 이상할 수 있습니다.");
                errorFont = Font.CreateDynamicFontFromOSFont(osfonts, 1);
            }
            return errorFont;
        }

        /// <summary>
        /// Only AnimeAce2_reg counts as Comics. Every other name, including unknown names, is
        /// Other.
        /// </summary>
        public static FontPurpose FindPurpose(string name)
        {
            switch (name)
            {
                case "BMDOHYEON_ttf":
                    return FontPurpose.Other;
                case "AnimeAce2_reg":
                    return FontPurpose.Comics;
            }
            return FontPurpose.Other;
        }

        /// <summary>
        /// The name is reduced to its category and resolved for the current target language, so the
        /// result can differ from the name given. For example, NotoSans-Medium under Japanese
        /// yields the Japanese default font.
        /// </summary>
        public static Font FindFont(string fontName)
        {
            var fontEnum = FindFontEnum(fontName);
            return FindFont(fontEnum, DB.LocalizationDataRepository.TargetLanguage);
        }

        /// <summary>
        /// The language defaults to English when it is omitted.
        /// </summary>
        public static Font FindFont(FontEnum fontEnum, Language language = Language.English)
        {
            return FindFontInternal(fontEnum, language);
        }

        /// <summary>
        /// Unknown names fall back to Default.
        /// </summary>
        public static FontEnum FindFontEnum(string fontName)
        {
            switch (fontName)
            {
                case "NotoSansCJKtc-Medium":
                    return Default;
                case "NotoSansCJKsc-Medium":
                    return Default;
                case "NotoSansCJKjp-Medium":
                    return Default;
                case "RSU_BOLD":
                    return Default;
                case "NotoSans-Medium":
                    return Default;

                case "BMDOHYEON_ttf":
                    return BMDOHYEON;
                case "AnimeAce2_reg":
                    return AnimeAce2;
                case "American Captain":
                    return AmericanCaptain;
            }
            return Default;
        }

        /// <summary>
        /// Only English with a non-comics purpose uses the BMDOHYEON category, which resolves to
        /// BMDOHYEON_ttf. Every other pair, including English comics, gets the language's default
        /// font.
        /// </summary>
        public static Font FindFont(Language lang, FontPurpose fontPurpose)
        {
            switch (lang)
            {
                case Language.English:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(BMDOHYEON, lang);

                case Language.Korean:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.Traditional_Chinese:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.Simplified_Chinese:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.Japanese:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.German:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.Spanish:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.French:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
                case Language.Thai:
                    if (fontPurpose == FontPurpose.Comics)
                        return FindFontInternal(Default, lang);
                    else
                        return FindFontInternal(Default, lang);
            }
            return FindFontInternal(Default, lang);
        }
        
        public static string Fix(string text, FontEnum fontName, Language? lang = null)
        {
            if (fontName != AnimeAce2)
                return text;
            return Regex.Replace(
                    text.Replace('I', 'i').Replace('’', '\''),
                    @"(^[iI](()|([<].+[>]))[ '])|([>\""\'\(\[\{ \t\r\n][iI](()|([<].+[>]))[ '\t\r\n])",
                    match => match.Value.ToUpperInvariant()
                );
        }
        /// <summary>
        /// This is the same rewrite, applied only to English comics text. A null language counts as
        /// English.
        /// </summary>
        public static string Fix(string text, FontPurpose fontPurpose, Language? lang = null)
        {
            if (lang == null)
                lang = Language.English;
            if (lang != Language.English || fontPurpose != FontPurpose.Comics)
                return text;
            return Regex.Replace(
                    text.Replace('I', 'i').Replace('’', '\''),
                    @"(^[iI](()|([<].+[>]))[ '])|([>\""\'\(\[\{ \t\r\n][iI](()|([<].+[>]))[ '\t\r\n])",
                    match => match.Value.ToUpperInvariant()
                );
        }

        /// <summary>
        /// Null text or a null font comes back untouched. Only a font in the BMDOHYEON category is
        /// replaced, using the target-language result. The same Text is returned so calls can be
        /// chained.
        /// </summary>
        public static Text CheckDefaultFont(this Text text)
        {
            if (!text || !text.font)
                return text;

            var fontEnum = FindFontEnum(text.font.name);
            if (fontEnum == BMDOHYEON)
                text.font = FindFontInternal(fontEnum, DB.LocalizationDataRepository.TargetLanguage);

            return text;
        }
    }
}
