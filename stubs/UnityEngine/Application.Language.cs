// Stands in for the Unity engine: UnityEngine.Application, the device's language, taken from this machine's UI culture.
using System.Globalization;

namespace UnityEngine
{
	public partial class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}
}
