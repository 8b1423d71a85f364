namespace IxmeZa
{
	using System;
	using System.IO;
	using Newtonsoft.Json;

	// 번들 리소스의 텍스트/Json 로드. 에셋 서버 대신 로컬 폴더(LocalPath)의 파일을 읽습니다.
	// 에셋 경로 "Data/CardData" 는 LocalPath/Data/CardData.json (또는 .txt, .bytes) 입니다.
	public static partial class BundleResources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };

		public static string LocalPath = AppDomain.CurrentDomain.BaseDirectory;

		public static string LoadText(string assetPath)
		{
			foreach (var extension in textExtensions)
			{
				string filePath = Path.Combine(LocalPath, assetPath + extension);
				if (File.Exists(filePath))
				{
					return File.ReadAllText(filePath);
				}
			}
			return null;
		}

		public static string LoadEncodedText(string assetPath)
		{
			string text = LoadText(assetPath);
			if (text == null)
			{
				return null;
			}
			return AES.Decrypt128(text, AES.KEY);
		}

		public static T LoadJson<T>(string assetPath, params JsonConverter[] jsonConverters)
		{
			string text = LoadText(assetPath);
			return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text, jsonConverters);
		}

		public static T LoadJson<T>(string assetPath, JsonSerializerSettings jsonSettings)
		{
			string text = LoadText(assetPath);
			return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text, jsonSettings);
		}

		public static T LoadEncodedJson<T>(string assetPath, params JsonConverter[] jsonConverters)
		{
			string text = LoadEncodedText(assetPath);
			return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text, jsonConverters);
		}

		public static T LoadEncodedJson<T>(string assetPath, JsonSerializerSettings jsonSettings)
		{
			string text = LoadEncodedText(assetPath);
			return text == null ? default(T) : JsonConvert.DeserializeObject<T>(text, jsonSettings);
		}

		// 에셋 로드. 로컬 폴더에서 읽을 수 있는 에셋은 텍스트 에셋(TextAsset)이고, 파일이 없는 에셋은 Unity 처럼 null 입니다.
		public static T Load<T>(string assetPath) where T : UnityEngine.Object
		{
			if (typeof(T).IsAssignableFrom(typeof(UnityEngine.TextAsset)) == false)
			{
				return null;
			}
			string text = LoadText(assetPath);
			return text == null ? null : (T)(UnityEngine.Object)new UnityEngine.TextAsset(text);
		}
	}
}
