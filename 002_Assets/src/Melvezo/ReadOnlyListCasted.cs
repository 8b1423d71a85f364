using System.Collections;
using System.Collections.Generic;

namespace Melvezo
{
	/// <summary>
	/// 다른 요소 타입의 리스트를 T 로 보는 읽기 전용 뷰. 원래 리스트가 바뀌면 따라 바뀝니다.
	/// </summary>
	public class ReadOnlyListCasted<T> : IReadOnlyList<T>
	{
		private readonly IList list;

		public ReadOnlyListCasted(IList list_)
		{
			list = list_;
		}

		public int Count
		{
			get { return list.Count; }
		}

		public T this[int index]
		{
			get { return (T)list[index]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (object item in list)
			{
				yield return (T)item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
