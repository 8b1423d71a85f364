/*
 * Describes one stage sub-objective read from JSON and renders its localized text. GetText
 * translates the private text key, then formats it with the three values. Each value that names a
 * card is replaced by that card's translated alias.
 */
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class SubObjectiveData
    {
        [JsonProperty]
        public string SubObjectiveID { get; private set; }

        [JsonProperty]
        public int StageID { get; private set; }

        [JsonProperty]
        public string Type { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Value0 { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Value1 { get; private set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Value2 { get; private set; }

        /// <summary>
        /// Private, but the serializer fills it because of JsonProperty; only GetText reads it.
        /// </summary>
        [JsonProperty]
        private string textKey;

        /// <summary>
        /// Always three slots; values the row omits stay null.
        /// </summary>
        public string[] GetValues()
        {
            return new[] { Value0, Value1, Value2 };
        }

        public string GetText()
        {
            var text = DB.LocalizationDataRepository.TranslateText(textKey);
            // Korean text is formatted with KoreanFormatter.CurrentInfo as the format provider;
            // other languages use default formatting.
            if (DB.LocalizationDataRepository.TargetLanguage == ClientMV.Localization.Language.Korean)
            {
                return string.Format(
                    KoreanFormatter.CurrentInfo,
                    text,
                    TryConvertToCardName(Value0),
                    TryConvertToCardName(Value1),
                    TryConvertToCardName(Value2));
            }
            return string.Format(
                text,
                TryConvertToCardName(Value0),
                TryConvertToCardName(Value1),
                TryConvertToCardName(Value2));
        }



        /// <summary>
        /// Null or empty text, and text that names no card, passes through unchanged.
        /// </summary>
        private string TryConvertToCardName(string text)
        {
            if (text.IsNullOrEmpty() == false && DB.CardDataRepository.Contains(text))
            {
                var data = DB.CardDataRepository.GetCardData(text);
                return DB.LocalizationDataRepository.TranslateText(data.currentAliasKey);
            }
            else
            {
                return text;
            }
        }
    }
}
