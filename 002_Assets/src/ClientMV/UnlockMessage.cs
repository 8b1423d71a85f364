using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV
{
	/// <summary>
	/// 기능 언락(ClientMV.Unlock.UnlockController)에 보내는 메시지들. 진행 키는 기능 이름 또는 화면 상태 이름입니다.
	/// </summary>
	public static class UnlockMessage
	{
		/// <summary> 언락 데이터를 다시 읽습니다 </summary>
		public class InitCall : MessageBase
		{
		}

		/// <summary> 기능을 지금 쓸 수 있는지. 못 쓰면 IsShowMessage 일 때 언락 조건을 알립니다 </summary>
		public class IsAvailableProgressQuery : QueryBase
		{
			public string Progress;
			public bool IsShowMessage;
			[QueryReply] public bool IsAvailable;

			/// <summary> Progress 를 나중에 채워 여러 기능을 차례로 묻습니다 </summary>
			public IsAvailableProgressQuery()
				: this((string)null)
			{
			}

			public IsAvailableProgressQuery(string progress, bool isShowMessage = true)
			{
				Progress = progress;
				IsShowMessage = isShowMessage;
			}

			public IsAvailableProgressQuery(MVStateModule.State state, bool isShowMessage = true)
				: this(state.ToString(), isShowMessage)
			{
			}
		}

		/// <summary> 기능의 언락 조건을 이미 채웠는지(언락 알림 전이라도) </summary>
		public class IsWillAvailableProgressQuery : QueryBase
		{
			public string Progress;
			[QueryReply] public bool IsAvailable;

			public IsWillAvailableProgressQuery(string progress)
			{
				Progress = progress;
			}
		}

		/// <summary> 스테이지를 깼습니다: 그로 언락된 기능을 알립니다 </summary>
		public class ClearStageCall : MessageBase
		{
		}

		/// <summary> 레벨업으로 언락된 기능의 알림 문구 </summary>
		public class GetLevelUpUnlockMessage : QueryBase
		{
			[QueryReply] public List<string> Message;
		}

		/// <summary> 아직 보이지 않는 기능의 오브젝트를 숨깁니다 </summary>
		public class FeatureHideCall : MessageBase
		{
			public string FeatureKey;
			public GameObject FeatureObject;
		}

		/// <summary> 언락 상태를 다시 계산합니다 </summary>
		public class UpdateUnlock : MessageBase
		{
		}

		/// <summary> 언락 상태가 바뀌었습니다 </summary>
		public class UnlockChangedCall : MessageBase
		{
		}
	}
}
