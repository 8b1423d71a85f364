/*
 * Formats bytes as lowercase hex, two digits each, e.g. {15, 163} gives "0fa3"; null input throws.
 */
using System.Text;

namespace Melvezo
{
	public static class ByteArrayExtMethod
	{
		/// <summary>
		/// 소문자 16진수 문자열("0fa3...").
		/// </summary>
		public static string ToHexString(this byte[] bytes)
		{
			var sb = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
