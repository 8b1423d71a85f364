/*
 * Turns tutorial JSON text into element objects grouped by key. The outer JSON maps each tutorial
 * key to a list of strings, and each string is itself the JSON for one element.
 * TypeHandlingConverter deserializes every element string into its concrete TutorialElementBase
 * subclass, keeping list order. ReadEncryptedJson returns the text of the Data/Tutorial bundle
 * resource.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV
{
	public static class TutorialJsonParser
	{
		public static Dictionary<string, List<TutorialElementBase>> JsonToElements(string jsonString)
		{
			var tutorialElementsDictionary = new Dictionary<string, List<TutorialElementBase>>();
			// Empty input returns an empty dictionary without deserializing anything.
			if(jsonString.IsNullOrEmpty())
			{
				return tutorialElementsDictionary;
			}

			var tutorialDictionaryData = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(jsonString);
			var converter = new TypeHandlingConverter<TutorialElementBase>();

			foreach(var keyValuePair in tutorialDictionaryData)
			{
				var key = keyValuePair.Key;
				var stringElements = keyValuePair.Value;
				var elements = new List<TutorialElementBase>();
				tutorialElementsDictionary.Add(key, elements);

				TutorialElementBase DeserializeObject(string elem)
				{
					return JsonConvert.DeserializeObject<TutorialElementBase>(elem, converter);
				}
				elements.AddRange(stringElements.Select(DeserializeObject));
			}

			return tutorialElementsDictionary;
		}

		public static string ReadEncryptedJson()
		{
			return BundleResources.LoadEncodedText("Data/Tutorial");
		}
	}
}
