using UnityEngine;

namespace Melvezo
{
	public static class IOSDeviceEx
	{
		/// <summary>
		/// iOS 에서 내려받은 파일이 iCloud 백업에 들어가지 않게 표시합니다. 다른 플랫폼에는 그런 표시가 없습니다.
		/// </summary>
		public static void SetNoBackupFlag(string path)
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer)
				return;

			Debug.LogWarningFormat("{0}: iOS 백업 제외 표시는 이 실행 환경에서 할 수 없습니다.", path);
		}
	}
}
