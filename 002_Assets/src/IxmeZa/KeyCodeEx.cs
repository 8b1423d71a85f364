namespace IxmeZa
{
	using UnityEngine;

	public static class KeyCodeEx
	{
		/// <summary>
		/// 왼쪽/오른쪽/상/하 방향키인지 확인합니다.
		/// </summary>
		public static bool IsArrowKey(this KeyCode keyCode)
		{
			// Relies on UpArrow, DownArrow, RightArrow and LeftArrow being consecutive KeyCode
			// values.
			return KeyCode.UpArrow <= keyCode && keyCode <= KeyCode.LeftArrow;
		}
	}
}
