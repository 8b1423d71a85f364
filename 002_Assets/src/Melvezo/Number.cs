namespace Melvezo
{
	public static class Number
	{
		/// <summary>
		/// from ~ to 사이의 value 를 같은 비율로 toFrom ~ toTo 사이 값으로 옮긴다. 범위 밖은 끝값으로 자른다.
		/// </summary>
		public static float Proportion(float from, float value, float to, float toFrom, float toTo)
		{
			if (from == to)
			{
				return toFrom;
			}

			float ratio = (value - from) / (to - from);
			if (ratio < 0f)
			{
				ratio = 0f;
			}
			else if (ratio > 1f)
			{
				ratio = 1f;
			}

			return toFrom + (toTo - toFrom) * ratio;
		}
	}
}
