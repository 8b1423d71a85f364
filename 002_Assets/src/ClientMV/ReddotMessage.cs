/*
 * Declares the red-dot messages as plain data classes on MessageBase; most carry no fields, so the
 * message type alone says what to refresh, while a few name the IndicatorData they concern.
 */
using ClientMV.Data;
using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 레드닷(새 소식 표시) 메시지 모음. ReddotIndicatorModule 과 그 컨트롤러가 받아 표시 상태를 갱신하고,
	/// 하단 메뉴/미션 메뉴 표시가 바뀌면 SetBottomMenuIndictorCall, UpdateMissionMenuIndicatorMessage 를 보냅니다.
	/// </summary>
	public static class ReddotMessage
	{
		public class UpdateIndicatorMessage : MessageBase
		{
			public IndicatorData Type;
			/// <summary>
			/// True to show the indicator for Type, false to hide it.
			/// </summary>
			public bool IsIndicate;
		}

		public class UpdateMissionMenuIndicatorMessage : MessageBase
		{
			public IndicatorData Type;
		}

		public class CheckBottomMenuIndicatorMessage : MessageBase
		{
			public IndicatorData Type;
		}

		/// <summary>
		/// Pairs an indicator with the main-menu button that shows it; Value is the on or off state
		/// to set.
		/// </summary>
		public class SetBottomMenuIndictorCall : MessageBase
		{
			public IndicatorData IndicatorType;
			public UI.MainMenu.ButtonType Type;
			public bool Value;
		}

		public class ResetIndicatorMessage : MessageBase { }

		public class RemoveCardIndicatorMessage : MessageBase { }

		public class RemoveLeaderIndicatorMessage : MessageBase { }

		public class UpdateGuildReddotCall : MessageBase { }

		public class UpdateGuildCardRequestReddotCall : MessageBase { }

		public class UpdateGuildJoinRequestReddotCall : MessageBase { }

		public class CleanGuildRequestsCall : MessageBase { }

		public class RemoveAllGuildIndicatorStatus : MessageBase { }

		public class UpdateShopCall : MessageBase { }

		public class UpdateEventModeCall : MessageBase { }

		public class SetEventQuestReddotCall : MessageBase { }

		public class UpdateSpecialOpsReddotCall : MessageBase { }

		public class UpdateNoticeIndicatrStatus : MessageBase { }
	}
}
