/*
 * TextTemplateData maps a template key to a localization key. LocalizationString picks one of
 * eight language fields and fills it with its stored args. The repository resolves a template
 * through the localization repository and fills it with start and end times read from a JSON
 * string.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace Assets.Scripts.Data
{
    public class TextTemplateData
    {
        public TextTemplateData()
        {
        }

        public string TextKey { get; set; }
        public string Text { get; set; }
    }

    public class LocalizationString
    {
        public string Korean;
        public string English;
        public string Traditional_Chinese;
        public string Simplified_Chinese;
        public string Japanese;
        public string German;
        public string Spanish;
        public string French;

        public string[] args;

        /// <summary>
        /// The language name must match a field name exactly. Any other name leaves the format
        /// empty, so the result is an empty string.
        /// </summary>
        public string Get(string language)
        {
            string format = string.Empty;
            switch (language)
            {
                case "Korean": format = Korean; break;
                case "English": format = English; break;
                case "Traditional_Chinese": format = Traditional_Chinese; break;
                case "Simplified_Chinese": format = Simplified_Chinese; break;
                case "Japanese": format = Japanese; break;
                case "German": format = German; break;
                case "Spanish": format = Spanish; break;
                case "French": format = French; break;
            }

            // A null format or null args is replaced with an empty value. A placeholder such as
            // {2} with fewer than three args makes string.Format throw FormatException.
            return string.Format(format ?? string.Empty, args ?? new string[0]);
        }
    }

    public class TextTemplateDataRepository
    {
        public TextTemplateDataRepository()
        {
            data = BundleResources.LoadEncodedJson<Dictionary<string, TextTemplateData>>("Data/TextTemplateData", new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        readonly Dictionary<string, TextTemplateData> data;

        /// <summary>
        /// Returns the translated text for the entry's TextKey, or null when the key is not in the
        /// table.
        /// </summary>
        public string GetTemplate(string dataKey)
        {
            if (data.ContainsKey(dataKey))
            {
                string textKey = data[dataKey].TextKey;
                string translatedText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText(textKey);
                return translatedText;
            }

            return null;
        }

        /// <summary>
        /// A missing Template entry or an unknown template key returns null before any formatting
        /// happens.
        /// </summary>
        public string GetTextToJson(string jsonString)
        {
            EvtaRel.JsonSheet<string, string> jsonData = EvtaRel.JsonSheet<string, string>.Deserialize(jsonString);

            string templateKey = jsonData.Get("Template");
            if (templateKey == null)
                return null;            

            string template = GetTemplate(templateKey);
            if (template == null)
                return null;

            string startTime = jsonData.Get("StartTime");
            string endTime = jsonData.Get("EndTime");

            // StartTime fills {0} and EndTime fills {1}, passed as raw strings from the JSON.
            return string.Format(template, startTime, endTime);
        }
    }
}
