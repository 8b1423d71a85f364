using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 실행 중인 플랫폼. IsFor~ 는 빌드 대상 플랫폼(에디터가 아니면 실행 플랫폼과 같음).
	/// </summary>
	public static class UnityPlatform
	{
		/// <summary>
		/// 실행 중인 플랫폼의 종류.
		/// </summary>
		public static RuntimePlatform Kind
		{
			get { return Application.platform; }
		}

		public static bool IsEditor
		{
			get { return Application.isEditor; }
		}

		public static bool IsAndroid
		{
			get { return Application.platform == RuntimePlatform.Android; }
		}

		public static bool IsIOS
		{
			get { return Application.platform == RuntimePlatform.IPhonePlayer; }
		}

		public static bool IsForAndroid
		{
			get { return IsAndroid; }
		}

		public static bool IsForIOS
		{
			get { return IsIOS; }
		}

		public static bool IsForWindows
		{
			// Unlike IsForAndroid and IsForIOS, this is also true in the Windows editor.
			get { return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor; }
		}

		public static bool IsForWebGL
		{
			get { return Application.platform == RuntimePlatform.WebGLPlayer; }
		}

		public static bool IsThreadSupported
		{
			// False only on the WebGL player; every other platform reports threads as supported.
			get { return !IsForWebGL; }
		}

		/// <summary>
		/// 스크립팅 백엔드 이름.
		/// </summary>
		public static string Backend
		{
			// The type Mono.Runtime exists only under Mono. Otherwise the CLR version from
			// Environment.Version is reported.
			get { return System.Type.GetType("Mono.Runtime") != null ? "Mono" : ".NET " + System.Environment.Version; }
		}
	}
}
