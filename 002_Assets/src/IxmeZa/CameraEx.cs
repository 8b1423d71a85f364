namespace IxmeZa
{
	using UnityEngine;

	/// <summary>
	/// 카메라 도우미. Camera.main 은 부를 때마다 태그로 찾으므로, 찾은 카메라를 살아 있는 동안 들고 있다가 돌려줍니다.
	/// </summary>
	public static class CameraEx
	{
		private static Camera cachedMain;

		public static Camera main
		{
			get
			{
				if (cachedMain == null || cachedMain.isActiveAndEnabled == false)
					cachedMain = Camera.main;
				return cachedMain;
			}
		}
	}
}
