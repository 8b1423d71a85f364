using System.Text;

namespace Melvezo
{
	public static class StringBuilderExtMethod
	{
		/// <summary>
		/// 앞에 "prefix" + separator 를 붙입니다. ("Name" → "Prefix/Name")
		/// </summary>
		public static StringBuilder InsertHierarchyPrefix(this StringBuilder sb, string prefix, char separator)
		{
			sb.Insert(0, separator);
			sb.Insert(0, prefix);
			return sb;
		}
	}
}
