using System.IO;
using Newtonsoft.Json;

namespace Melvezo
{
	/// <summary>
	/// 기기에 저장되는 자료. 상속한 클래스의 필드를 저장소 폴더의 "타입이름.json" 파일로 읽고 씁니다. (StorageModule&lt;T&gt;)
	/// </summary>
	public abstract class LocalStorage
	{
		public virtual string FilePath
		{
			get { return UnityPath.PlatformCombine(UnityPath.StoragePathBase, GetType().Name + ".json"); }
		}

		/// <summary>
		/// 파일이 없거나 읽지 못했을 때의 기본값으로 채웁니다.
		/// </summary>
		public abstract void MakeDefault();

		/// <returns>파일을 읽어 채웠으면 true</returns>
		public bool Load()
		{
			string path = FilePath;
			if (!File.Exists(path))
			{
				return false;
			}

			try
			{
				JsonConvert.PopulateObject(File.ReadAllText(path), this);
				return true;
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogError("LocalStorage.Load(): Invalid file: " + path + " / " + e.Message);
				return false;
			}
		}

		/// <summary>
		/// 파일로 씁니다. 쓰지 못하면 IOException.
		/// </summary>
		public void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
		}
	}
}
