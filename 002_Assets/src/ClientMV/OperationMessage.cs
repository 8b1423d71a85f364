using System;
using System.Collections.Generic;
using ClientMV.UI.Operation;
using EvtaRel;
using EvtaRel.EpochDateBorder;
using Melvezo;

namespace ClientMV
{
	/// <summary>
	/// 공략(Operation)/블리츠 트라이얼 화면의 모듈(OperationSceneController, BlitzTrialSceneModule)과 화면(OperationSceneView), 스테이지 시작 팝업 사이의 메시지들.
	/// </summary>
	public static class OperationMessage
	{
		/// <summary> 공략 스테이지 데이터로 화면을 초기화합니다 </summary>
		public class InitStageCall : MessageBase
		{
			public Dictionary<int, OperationData> Data;
			public EpochDate<BorderTrial> ResetDate;
			public bool IsResettable;
		}

		/// <summary> 공략 스테이지를 리셋합니다 </summary>
		public class ResetStageCall : MessageBase
		{
		}

		/// <summary> 리셋 버튼을 눌렀습니다 </summary>
		public class ResetStageButtonCall : MessageBase
		{
		}

		/// <summary> 공략 스테이지의 대전을 시작합니다 </summary>
		public class StartDuelCall : MessageBase
		{
			public int ID;
		}

		/// <summary> 스테이지 아이콘이 더해진 뒤 시작 팝업을 보여줍니다 </summary>
		public class ShowOperationAddIcon : MessageBase
		{
			public int StageID;
		}

		/// <summary> 블리츠 트라이얼 화면을 초기화합니다 </summary>
		public class Initialize : MessageBase
		{
			public string CommentText;
			public List<OperationScrollData> OperationScrollDataList;
			public EpochDate<BorderTrial> ResetDate;
			public bool IsResettable;
		}

		/// <summary> 블리츠 트라이얼 스테이지의 대전을 시작합니다 </summary>
		public class StartDuel : MessageBase
		{
			public int ID;
		}

		/// <summary> 블리츠 트라이얼 스테이지를 리셋합니다 </summary>
		public class ResetStage : MessageBase
		{
		}

		/// <summary> 블리츠 트라이얼 스테이지 시작 팝업을 엽니다 </summary>
		public class ShowStageStartPopup : MessageBase
		{
			public int StageID;
			public Action OnClose;
			public Action OnConfirm;
		}
	}
}
