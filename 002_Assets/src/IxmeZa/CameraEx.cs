namespace IxmeZa
{
	using UnityEngine;

	/// <summary>
	/// 카메라 도우미. main 은 "MainCamera" 태그 카메라(Camera.main)를 찾아 두고, 그 카메라가 파괴되면 다시 찾습니다.
	/// </summary>
	public static class CameraEx
	{
		static Camera mainCamera;

		public static Camera main
		{
			get
			{
				if (mainCamera == null)
				{
					mainCamera = Camera.main;
				}
				return mainCamera;
			}
		}
	}
}
