// Stands in for the Unity engine: UnityEngine.TextAsset, a text or bytes file among the game's assets.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] data;

		public TextAsset(string text)
		{
			data = System.Text.Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text => System.Text.Encoding.UTF8.GetString(data);

		public byte[] bytes => data;
	}
}
