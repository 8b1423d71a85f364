using UnityEngine;
using UnityEngine.Rendering;

namespace Melvezo
{
	/// <summary>
	/// Application 이 알려주지 않는 실행 상태.
	/// </summary>
	public static class ApplicationEx
	{
		/// <summary>
		/// 에디터에서 플레이하지 않고 씬을 편집하는 중인지 (ExecuteInEditMode 컴포넌트가 편집 중에 불릴 때).
		/// </summary>
		public static bool IsEditingMode
		{
			get { return Application.isEditor && Application.isPlaying == false; }
		}

		/// <summary>
		/// 그래픽 장치 없이 도는지 (배치 모드로 띄운 서버 등).
		/// </summary>
		public static bool IsHeadless
		{
			get { return SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null; }
		}
	}
}
