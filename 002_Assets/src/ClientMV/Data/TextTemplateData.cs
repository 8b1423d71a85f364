/*
 * Resolves display text in two ways. LocalizationString picks one per-language field and fills its
 * placeholders from args. TextTemplateDataRepository maps a data key to a text key and translates
 * it through DB.LocalizationDataRepository; it can also fill a start and end time into the result.
 * The repository loads its whole table once, in its constructor, from the encoded resource
 * Data/TextTemplateData.
 */
using EvtaRel;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
	public class TextTemplateData
	{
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
        public string Thai;
        public string Portuguese;

        public string[] args;

		/// <summary>
		/// Matches the language name exactly and case-sensitively. An unknown name, or a language
		/// whose field is null, leaves an empty pattern, so the call returns an empty string
		/// instead of failing.
		/// </summary>
		public string Get(string language)
		{
			var result = string.Empty;
			switch (language)
			{
				case "Korean":
					result = Korean;
					break;
				case "English":
					result = English;
					break;
				case "Traditional_Chinese":
					result = Traditional_Chinese;
					break;
				case "Simplified_Chinese":
					result = Simplified_Chinese;
					break;
				case "Japanese":
					result = Japanese;
					break;
				case "German":
					result = German;
					break;
				case "Spanish":
					result = Spanish;
					break;
				case "French":
					result = French;
					break;
                case "Thai":
                    result = Thai;
                    break;
                case "Portuguese":
					result = Portuguese;
					break;
			}


			// With null args the pattern is formatted with no arguments, so a pattern containing
			// {0} makes string.Format throw a FormatException; e.g. English "Win {0}" with args
			// ["3"] gives "Win 3".
			return string.Format(result ?? string.Empty, args ?? new string[0]);
		}
	}

	public class TextTemplateDataRepository
	{
		public TextTemplateDataRepository()
		{
			// JSON nulls are skipped while deserializing, so those properties keep their default
			// null.
			var setting = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore
			};
			data = BundleResources.LoadEncodedJson<System.Collections.Generic.Dictionary<string, TextTemplateData>>("Data/TextTemplateData", setting);
		}

		private readonly System.Collections.Generic.Dictionary<string, TextTemplateData> data;

		/// <summary>
		/// Returns null for an unknown data key; for a known key it translates that entry's TextKey
		/// and returns the translation.
		/// </summary>
		public string GetTemplate(string dataKey)
		{
			if (data.ContainsKey(dataKey))
			{
				var templateKey = data[dataKey].TextKey;
				var template = DB.LocalizationDataRepository.TranslateText(templateKey);
				return template;
			}
			return null;
		}

		/// <summary>
		/// Expects a JSON object whose Template value is a data key for GetTemplate; returns null
		/// when that value is missing or names no known template.
		/// </summary>
		public string GetTextToJson(string jsonString)
		{
			var data = JsonSheet<string, string>.Deserialize(jsonString);

			var template = data.Get("Template");
			if (template == null)
			{
				return null;
			}

			var result = GetTemplate(template);
			if (result == null)
			{
				return null;
			}

			var startTime = data.Get("StartTime");
			var endTime = data.Get("EndTime");

			// StartTime fills {0} and EndTime fills {1} as raw strings; e.g. "From {0} to {1}"
			// with "10:00" and "12:00" gives "From 10:00 to 12:00".
			return string.Format(result, startTime, endTime);
		}
	}
}
