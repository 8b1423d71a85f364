/*
 * Maps a supported Language to its pattern code once, in the constructor, then builds resource
 * paths from that code to load the pattern text and the exception text through BundleResources,
 * giving an empty string when a resource isn't found. Callers should check IsSupport before
 * constructing, since the constructor's dictionary indexer throws KeyNotFoundException for any
 * other language.
 */
using System.Collections.Generic;
using IxmeZa;
using NHyphenator;

namespace ClientMV.Localization
{
    /// <summary>
    /// 언어별 단어 나누기(하이픈) 패턴을 리소스에서 읽습니다: Data/Hyphenation/hyph-{코드}.pat.txt, 예외 단어는 .hyp.txt.
    /// 띄어쓰기로 단어를 나누는 서양 언어만 지원합니다.
    /// </summary>
    public class ResourceHyphenatePatternsLoader : IHyphenatePatternsLoader
    {
        /// <summary>
        /// The {0} placeholder takes the code, so German gives "Data/Hyphenation/hyph-de-1996.pat".
        /// </summary>
        private const string PATTERN_PATH_FORMAT = "Data/Hyphenation/hyph-{0}.pat";
        private const string EXCEPTION_PATH_FORMAT = "Data/Hyphenation/hyph-{0}.hyp";

        private static readonly Dictionary<Language, string> patternCodes = new Dictionary<Language, string>
        {
            { Language.English, "en-us" },
            { Language.German, "de-1996" },
            { Language.Spanish, "es" },
            { Language.French, "fr" },
            { Language.Portuguese, "pt" },
        };

        private readonly string code;

        public ResourceHyphenatePatternsLoader(Language language)
        {
            code = patternCodes[language];
        }

        public static bool IsSupport(Language language)
        {
            return patternCodes.ContainsKey(language);
        }

        public string LoadPatterns()
        {
            return BundleResources.LoadText(string.Format(PATTERN_PATH_FORMAT, code)) ?? string.Empty;
        }

        public string LoadExceptions()
        {
            return BundleResources.LoadText(string.Format(EXCEPTION_PATH_FORMAT, code)) ?? string.Empty;
        }
    }
}
