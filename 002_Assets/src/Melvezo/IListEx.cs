using System.Collections;

namespace Melvezo
{
	public static class IListEx
	{
		/// <summary>
		/// 마지막 원소를 지울 자리로 옮기고 마지막을 지웁니다. 순서는 바뀝니다.
		/// </summary>
		public static bool SwitchingRemove(this IList list, object item)
		{
			int index = list.IndexOf(item);
			if (index < 0)
			{
				return false;
			}

			int last = list.Count - 1;
			list[index] = list[last];
			list.RemoveAt(last);
			return true;
		}
	}
}
