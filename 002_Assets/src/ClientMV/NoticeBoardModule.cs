using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV
{
	/// <summary>
	/// 게임 서버와의 연결이 끊긴 것을 알립니다(NoticeBoardCanvas/ConnectionErrorCanvas). 확인 버튼은 게임을 처음 씬부터 다시 시작합니다.
	/// StartSceneModule 이 RPC 서버에 접속하기 전에 등록합니다.
	/// </summary>
	internal class NoticeBoardModule : Module
	{
		private const string CONNECTION_ERROR_CANVAS = "NoticeBoardCanvas/ConnectionErrorCanvas";

		private bool connectionErrorShown;

		[Handler]
		private void OnHandle(ConnectionErrorOccur msg)
		{
			Debug.LogWarning(string.Format("NoticeBoardModule: connection error {0} ({1})", msg.ErrorCode, msg.Code));

			// 연결 에러는 이어서 여러 번 올 수 있으므로 한 번만 알립니다
			if (connectionErrorShown)
			{
				return;
			}

			GameObject canvas = GameObjectEx.SearchByPath(CONNECTION_ERROR_CANVAS);
			if (canvas == null)
			{
				return;
			}

			connectionErrorShown = true;
			canvas.SetActive(true);

			Button confirmButton = canvas.GetComponentInChildren<Button>(true);
			if (confirmButton != null)
			{
				confirmButton.onClick.AddListener(IxmeZa.RestartManager.Restart);
			}
		}
	}
}
