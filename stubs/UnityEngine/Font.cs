// Stands in for the Unity engine: UnityEngine.Font, a font asset.
namespace UnityEngine
{
	public class Font : Object
	{
		// No fonts are installed on the machine the stand-in runs on.
		public static string[] GetOSInstalledFontNames() => new string[0];

		public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size)
		{
			return new Font { name = fontnames != null && fontnames.Length > 0 ? fontnames[0] : string.Empty };
		}

		public static Font CreateDynamicFontFromOSFont(string fontname, int size) => CreateDynamicFontFromOSFont(new[] { fontname }, size);
	}
}
