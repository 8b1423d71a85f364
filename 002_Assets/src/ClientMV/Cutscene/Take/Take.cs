using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Cutscene.Take
{
    /// <summary>
    /// 로컬라이징 키와 출력될 텍스트를 묶은 객체
    /// </summary>
    public class LocalizableText
    {
        /// <summary>
        /// Kept per instance and excluded from JSON, so it is never written or read alongside
        /// LocalizeKey and Text.
        /// </summary>
        [JsonIgnore]
        private readonly string localizationPrefix;

        /// <summary>
        /// 로컬라이징 키
        /// </summary>
        [JsonProperty]
        public string LocalizeKey { get; set; }

        /// <summary>
        /// 출력될 텍스트<br/>
        /// </summary>
        [JsonProperty]
        public string Text;

        public LocalizableText(string localizationPrefix, Localization.Language defaultLanguage)
        {
            this.localizationPrefix = localizationPrefix;
        }

        /// <summary>
        /// 각 언어별 Dictionary의 Key값으로 사용될 문자열을 리턴
        /// </summary>
        public virtual string GetCandidateKey(string prefix)
        {
            // The base version returns the prefix unchanged. An override may derive a different
            // key from it.
            return prefix;
        }

        /// <summary>
        /// Key값과 Value값을 동시에 바꿔주기 위한 메쏘드
        /// </summary>
        public void SetLocalize(string localizeKey, string localizeValue)
        {
            // Key and text are assigned together so that callers update them as one pair.
            LocalizeKey = localizeKey;
            Text = localizeValue;
        }
    }
}
