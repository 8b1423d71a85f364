namespace IxmeZa
{
	using System.Collections.Generic;

	/// <summary>
	/// 항목들을 섞어 하나씩 내주는 통. 다 내주면 처음 항목들을 다시 섞어 채웁니다.
	/// </summary>
	public class ShuffledDispensor<T>
	{
		private readonly List<T> source;

		private readonly List<T> remains = new List<T>();

		public ShuffledDispensor(IEnumerable<T> items)
		{
			source = new List<T>(items);
			Refill();
		}

		// 다시 채우기 전까지 남은 항목 수.
		public int Count
		{
			get { return remains.Count; }
		}

		public T Pop()
		{
			if (remains.Count == 0)
			{
				Refill();
			}

			int last = remains.Count - 1;
			T item = remains[last];
			remains.RemoveAt(last);
			return item;
		}

		private void Refill()
		{
			remains.Clear();
			remains.AddRange(source);
			for (int i = remains.Count - 1; i > 0; --i)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = remains[i];
				remains[i] = remains[j];
				remains[j] = temp;
			}
		}
	}
}
