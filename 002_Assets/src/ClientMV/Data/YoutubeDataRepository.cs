/*
 * Maps video entry names to playback data read from a bundled JSON file. TryGetDataByName picks a
 * link for the current localization language, falling back to English, and extracts the video id
 * from it with ParseYoutubeUrl. It also reports orientation, fit, subtitle color, length and a
 * subtitle language tag. FindThumbnailUrl builds a thumbnail address from that id, and
 * GetListByCategory lists entry names with their title keys. The table is read once by the
 * constructor and again only through Reload.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data
{
    public class YoutubeDataRepository
    {
        #region Inner Types
        public class YoutubeData
        {
            [JsonProperty] public string Category; // 카테고리
            [JsonProperty] public string TitleLocalizeKey; // 제목 로컬라이징 키
            [JsonProperty] public bool Vertical; // 세로형 영상인지 구분
            [JsonProperty] public bool FitInside; // 비율에 맞춰 화면 안으로 들어오게
            [JsonProperty] public Color SubtitleColor; // 자막 색상
            [JsonProperty] public float Length; // 영상 길이 분초 단위로 표시 ex) 45초 -> 0.45 | 1분 50초 -> 1.50
            [JsonProperty] public EnumDictionary<Localization.Language, LinkData> Links;

            /// <summary>
            /// Links for one language: Normal is the usual link, Narrow is preferred on narrow
            /// screens, and Subtitle decides whether a subtitle language tag is reported.
            /// </summary>
            public class LinkData
            {
                [JsonProperty] public bool Subtitle; 
                [JsonProperty] public string Normal;
                [JsonProperty] public string Narrow;
            }
        }

        /// <summary>
        /// Thumbnail variants; each name except Default is lower-cased and followed by "default" in
        /// the file name, so Hq gives "hqdefault".
        /// </summary>
        public enum ThumbnailSize
        {
            MaxRes, Sd, Hq, Mq, Default
        }
        #endregion

        #region static
        /// <summary>
        /// Turns a language into the tag reported as the subtitle language; any language without a
        /// case here gives "en".
        /// </summary>
        private static string ToGoogleCode(Language language)
        {
            switch (language)
            {
                case Language.English: return "en";
                case Language.Korean: return "ko";
                case Language.Traditional_Chinese: return "zh-Hant";
                case Language.Simplified_Chinese: return "zh-Hans";
                case Language.Japanese: return "ja";

                case Language.German: return "de";
                case Language.Spanish:
                    return "es";
                case Language.French:
                    return "fr";
                case Language.Thai:
                    return "th";
                case Language.Portuguese:
                    return "pt";

            }
            return "en";
        }

        private static string ParseYoutubeUrl(string url)
        {
            // Short-link form: the id is the text after ".be/" up to an optional "?"; for example,
            // a link ending "/abc123?t=5" gives "abc123".
            if (url.Contains("https://youtu.be/"))
            {
                int headerIndex = url.IndexOf(".be/");
                int tailIndex = url.IndexOf("?", headerIndex + 4);
                if(tailIndex != -1)
                    return url.Substring(headerIndex + 4, tailIndex - (headerIndex + 4));
                else
                    return url.Substring(headerIndex + 4);
            }

            if(url.Contains("https://youtube.com/") || url.Contains("https://www.youtube.com/"))
            {
                // Watch-page form: the id is the value after "?v=" up to the next "&", if there is
                // one.
                int headerIndex = url.IndexOf("?v=");
                int tailIndex = url.IndexOf("&", headerIndex + 3);
                if(tailIndex != -1)
                    return url.Substring(headerIndex + 3, tailIndex - (headerIndex + 3));
                else
                    return url.Substring(headerIndex + 3);
            }

            // Links in any other form give an empty id, which makes TryGetDataByName return false
            // for that link.
            return string.Empty;
        }
        #endregion
        
        public YoutubeDataRepository()
        {
            Load();
        }

        public string FindThumbnailUrl(string name, ThumbnailSize size = ThumbnailSize.Default)
        {
            // An unknown name or an unusable link gives an empty string instead of an address.
            if (TryGetDataByName(name, out var youtubeId))
            {
                return string.Format("http://img.youtube.com/vi/{0}/{1}.jpg",
                    youtubeId, size == ThumbnailSize.Default ? "default" : size.ToString().ToLowerInvariant() + "default");
            }

            return string.Empty;
        }

        public List<KeyValuePair<string, string>> GetListByCategory(string category)
        {
            var result = new List<KeyValuePair<string, string>>();

            foreach (var pair in urlData)
            {
                // Compared with IgnoreCaseCompare; each result pairs the entry name with its title
                // localization key.
                if (pair.Value.Category.IgnoreCaseCompare(category) == 0)
                {
                    result.Add(new KeyValuePair<string, string>(pair.Key, pair.Value.TitleLocalizeKey));
                }
            }

            return result;
        }

        public bool TryGetDataByName(string name, out string youtubeId)
        {
            return TryGetDataByName(name, out youtubeId,
                out var _, out var _, out var _, out var _, out var _);
        }

        public bool TryGetDataByName(string name,
            out string youtubeId, out bool isVertical, out bool fitInside, out string subtitleLangCode, out Color subtitleColor, out float length)
        {
            // Every output gets a default first, so all are defined on each false return: vertical
            // true, white subtitles, no fit, zero length, and an empty id and tag.
            youtubeId = string.Empty;
            isVertical = true;
            subtitleLangCode = string.Empty;
            subtitleColor = Color.white;
            fitInside = false;
            length = 0f;

            if (urlData.TryGetValue(name, out var data) == false)
            {
                return false;
            }

            // These are copied as soon as the entry is found, so they hold the entry's values even
            // if the link lookup below fails.
            isVertical = data.Vertical;
            subtitleColor = data.SubtitleColor;
            fitInside = data.FitInside;
            length = data.Length;
            
            // English is used when there is no localization repository.
            var currLanguage = DB.LocalizationDataRepository != null ? DB.LocalizationDataRepository.TargetLanguage : Localization.Language.English; 
            if (data.Links.TryGetValue(currLanguage, out var linkData) == false)
            {
                currLanguage = Localization.Language.English;
                if (data.Links.TryGetValue(currLanguage, out linkData) == false)
                {
                    return false;
                }
            }

            // The tag follows the language actually used, so after the English fallback it is
            // "en".
            subtitleLangCode = (linkData.Subtitle == false) ? string.Empty : ToGoogleCode(currLanguage);

            if (string.IsNullOrEmpty(linkData.Normal) == false)
            {
                youtubeId = ParseYoutubeUrl(linkData.Normal);
            }

            // When the main game view aspect is below 0.53 and a Narrow link exists, its id
            // replaces the Normal one. If Normal is empty and this check fails, the id stays empty
            // and the method returns false.
            if (ScreenEx.GetMainGameViewAspect() < 0.53f && string.IsNullOrEmpty(linkData.Narrow) == false)
            {
                youtubeId = ParseYoutubeUrl(linkData.Narrow);
            }

            return youtubeId != string.Empty;
        }

        private Dictionary<string, YoutubeData> urlData;

        private void Load(bool force = false)
        {
            if (urlData == null || force)
            {
                urlData = BundleResources.LoadJson<Dictionary<string, YoutubeData>>("Data/YoutubeData");
                // An empty table makes every lookup fail and every category list empty.
                urlData = urlData ?? new Dictionary<string, YoutubeData>(); // 리소스가 없을 때 예외 처리
            }
        }

        /// <summary>
        /// Defaults to force true, so it always re-reads the file, unlike the constructor's
        /// unforced load.
        /// </summary>
        public void Reload(bool force = true)
        {
            Load(force);
        }
    }
}
