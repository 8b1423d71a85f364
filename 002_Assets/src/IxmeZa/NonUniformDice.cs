namespace IxmeZa
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 차등 확률을 적용한 값을 반환합니다.
	/// </summary>
	public class NonUniformDice<T>
	{
		int totalProb;
		List<KeyValuePair<int, T>> table; // Key: Probability(different weight for each element), Value: Custom type

		public NonUniformDice()
		{
			this.table = new List<KeyValuePair<int, T>>();
		}

		public NonUniformDice(List<KeyValuePair<int, T>> table_)
		{
			// The list is kept by reference. Items added to it directly afterwards are not counted
			// in totalProb.
			this.table = table_;
			if (table_ != null)
			{
				foreach (var kv in table_)
				{
					this.totalProb += kv.Key;
				}
			}
		}

		/// <summary>
		/// 리스트에 해당 확률의 값을 추가합니다.
		/// </summary>
		public void Add(int prob, T value)
		{
			table.Add(new KeyValuePair<int, T>(prob, value));
			this.totalProb += prob;
		}

		/// <summary>
		/// 차등 확률을 적용한 값을 반환합니다.
		/// </summary>
		public T Roll()
		{
			// The upper bound is exclusive, giving cumulative ranges. With weights 1 and 3, value
			// 0 picks the first entry and 1–3 pick the second (25%/75%).
			var randomValue = Melvezo.RandomEx.Random.Next(0, this.totalProb);
			int sumProb = 0;

			foreach (var kv in this.table)
			{
				sumProb += kv.Key;
				if (randomValue < sumProb) { return kv.Value; }
			}
			// Reached when the table is empty or all weights are zero. Zero-weight entries are
			// never returned.
			throw new InvalidOperationException();
		}
	}
}
