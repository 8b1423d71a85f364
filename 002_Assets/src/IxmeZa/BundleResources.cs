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

		// 에셋 로드. 번들 대신 Resources 에서 읽습니다. 컴포넌트 타입이면 프리팹 GameObject 를 읽어 그 컴포넌트를 돌려줍니다.
		// 텍스트 에셋(TextAsset)은 로컬 폴더에 파일이 있으면 그것을 읽습니다.
		public static T Load<T>(string assetPath) where T : UnityEngine.Object
		{
			if (typeof(T).IsAssignableFrom(typeof(UnityEngine.TextAsset)))
			{
				string text = LoadText(assetPath);
				if (text != null)
				{
					return (T)(UnityEngine.Object)new UnityEngine.TextAsset(text);
				}
			}
			if (typeof(UnityEngine.Component).IsAssignableFrom(typeof(T)))
			{
				var prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>(assetPath);
				return prefab != null ? prefab.GetComponent<T>() : null;
			}
			return UnityEngine.Resources.Load<T>(assetPath);
		}

		// cache 가 비었을 때만 읽어 채웁니다.
		public static T LoadIfNull<T>(ref T cache, string assetPath) where T : UnityEngine.Object
		{
			if (cache == null)
			{
				cache = Load<T>(assetPath);
			}
			return cache;
		}

		// Chore 안에서 WaitFor.Return 으로 기다리는 로드. 한 프레임 뒤에 결과를 돌려줍니다.
		public static System.Collections.Generic.IEnumerator<Melvezo.ChoreReturn<T>> LoadAsync<T>(string assetPath) where T : UnityEngine.Object
		{
			return LoadAsyncInternal<T>(assetPath);
		}

		public static System.Collections.Generic.IEnumerator<Melvezo.ChoreReturn<T>> LoadAsyncInternal<T>(string assetPath) where T : UnityEngine.Object
		{
			yield return Melvezo.ChoreReturn.Control(Melvezo.WaitFor.Update());
			yield return Melvezo.ChoreReturn.Return(Load<T>(assetPath));
		}
	}
}
