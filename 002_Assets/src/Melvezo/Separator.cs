/*
 * Separator arrays shared by Split-style calls so none allocates its own. DIRECTORY_SEPARATORS
 * covers both slash styles, and LINE_SEPARATORS covers both CR and LF.
 */
namespace Melvezo
{
	/// <summary>
	/// string.Split() 등에 쓰는 구분 문자들.
	/// </summary>
	public static class Separator
	{
		public static readonly char[] SLASH_SEPARATOR = { '/' };

		public static readonly char[] DIRECTORY_SEPARATORS = { '/', '\\' };

		public static readonly char[] COMMA_SEPARATORS = { ',' };

		public static readonly char[] BAR_SEPARATORS = { '|' };

		public static readonly char[] LINE_SEPARATORS = { '\r', '\n' };
	}
}
