/*
 * Holds a display text and the localization key it was taken from, serialized through Newtonsoft.
 * The prefix stays in memory only and is excluded from JSON.
 */
using ClientMV.UI.Modal;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
    public class LocalizableText
    {
        [JsonIgnore] 
        private readonly string localizationPrefix;
        
        [JsonProperty]
        public string Text;
        
        [JsonProperty]
        public string LocalizeKey { get; set; }

        public LocalizableText(string localizationPrefix, Localization.Language defaultLanguage)
        {
            this.localizationPrefix = localizationPrefix;
        }

        /// <summary>
        /// The base version uses the prefix unchanged as the key. Subclasses may override this.
        /// </summary>
        public virtual string GetCandidateKey(string prefix)
        {
            return prefix;
        }

        /// <summary>
        /// Sets the key and its text together so the two stay in step.
        /// </summary>
        public void SetLocalize(string localizeKey, string localizeValue)
        {
            LocalizeKey = localizeKey;
            Text = localizeValue;
        }
    }
}
