/*
 * Reads JSON text through BundleResources and turns it into objects with Newtonsoft.Json, and
 * writes objects out as JSON files through ResourcesEx.SaveTextFile. Every load drops a trailing
 * ".json" so the lookup key has no extension, while Save adds one if it is absent. The overloads
 * that take converters or settings wrap a deserializer in a lambda and pass it to a private
 * helper. LoadEncoded differs only in decrypting the TextAsset's text with AES.Decrypt128 before
 * parsing. A missing file yields null, and JsonConvert exceptions are not caught.
 */
namespace IxmeZa
{
	using Melvezo;
	using Newtonsoft.Json;
	using Sirenix.Utilities;
	using System;
	using UnityEngine;

	public static class JsonAsset
	{
		public static T Load<T>(string assetPath, bool occurErrorFileNotFound = false) where T : class
		{
			T result = null;
			if (assetPath.EndsWith(".json", StringComparison.CurrentCultureIgnoreCase))
			{
				// The comparison ignores case, so ".JSON" is stripped too; for example,
				// "data/cards.json" (15 chars) becomes "data/cards".
				assetPath = assetPath.Substring(0, assetPath.Length - 5);
			}

			string text = BundleResources.LoadText(assetPath);
			if (text != null)
			{
				result = JsonConvert.DeserializeObject<T>(text);
			}
			else if (occurErrorFileNotFound)
			{
				// This logs only when the caller opts in, and the method still returns null.
				Debug.LogError(assetPath + " 파일을 찾을 수 없습니다.");
			}

			return result;
		}

		public static T Load<T>(string assetPath, params JsonConverter[] jsonConverters) where T : class
		{
			return Load<T>(assetPath, (string text) => JsonConvert.DeserializeObject<T>(text, jsonConverters));
		}

		public static T Load<T>(string assetPath, JsonSerializerSettings jsonSettings) where T : class
		{
			return Load<T>(assetPath, (string text) => JsonConvert.DeserializeObject<T>(text, jsonSettings));
		}

		private static T Load<T>(string assetPath, Func<string, T> deserializeFunc) where T : class
		{
			T result = null;
			if (assetPath.EndsWith(".json", StringComparison.CurrentCultureIgnoreCase))
			{
				assetPath = assetPath.Substring(0, assetPath.Length - 5);
			}

			string text = BundleResources.LoadText(assetPath);
			if (text != null)
			{
				result = deserializeFunc(text);
			}

			return result;
		}

		public static T LoadEncoded<T>(string assetPath, params JsonConverter[] jsonConverters) where T : class
		{
			return LoadEncoded<T>(assetPath, (string text) => JsonConvert.DeserializeObject<T>(text, jsonConverters));
		}

		public static T LoadEncoded<T>(string assetPath, JsonSerializerSettings jsonSettings) where T : class
		{
			return LoadEncoded<T>(assetPath, (string text) => JsonConvert.DeserializeObject<T>(text, jsonSettings));
		}

		private static T LoadEncoded<T>(string assetPath, Func<string, T> deserializeFunc) where T : class
		{
			T result = null;
			if (assetPath.EndsWith(".json", StringComparison.CurrentCultureIgnoreCase))
			{
				assetPath = assetPath.Substring(0, assetPath.Length - 5);
			}

			TextAsset textAsset = BundleResources.Load<TextAsset>(assetPath);
			if (textAsset != null)
			{
				// Text is parsed only when Decrypt128 returns non-null; otherwise the result stays
				// null.
				string text = AES.Decrypt128(textAsset.text, AES.KEY);
				if (text != null)
				{
					result = deserializeFunc(text);
				}
			}

			return result;
		}

		public static bool Save<T>(string assetPath, T data, JsonSerializerSettings setting = null, params JsonConverter[] converters)
		{
			// Converters are attached only to these default settings, which omit nulls and indent
			// the output. A caller-supplied settings object is used as is, and the converters
			// argument is then ignored.
			if (setting == null)
			{
				setting = new JsonSerializerSettings
				{
					NullValueHandling = NullValueHandling.Ignore,
					Formatting = Formatting.Indented
				};

				if (converters != null && converters.Length > 0)
				{
					if (setting.Converters != null)
						setting.Converters.AddRange(converters);
					else
						setting.Converters = converters;
				}
			}

			// Unlike the loaders, saving makes sure the extension is present.
			if (assetPath.EndsWith(".json", StringComparison.CurrentCultureIgnoreCase) == false)
				assetPath += ".json";

			string text = JsonConvert.SerializeObject(data, setting);
			return Melvezo.ResourcesEx.SaveTextFile(assetPath, text, null);
		}
	}
}
