using System;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.UI.DuelResult;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using static ClientMV.UI.PVP.ResultView;

namespace ClientMV
{
	/// <summary>
	/// 대전이 끝난 뒤의 결과 화면들. 대전 종료 모듈(DuelSceneEndModule)이 보내고, 결과 상태(장면)로 바꾼 뒤 그 장면이 *ToShow 의 결과를 보여 줍니다.
	/// </summary>
	public partial class MVStateModule
	{
		/// <summary> 스테이지/친선/챌린지/엘리미네이션/무한 대전의 결과 화면 </summary>
		public class SwitchToDuelResult : MessageBase
		{
			public ShowResultView PvpData;
			public StageDataBase StageData;
			public bool IsWin;
			public DuelSceneParameter DsParam;
			public DuelRewardResult RewardResult;
			public DuelResultUI.ChallengeResultData ChallengeResultData;
			public DuelResultUI.EliminationResultData EliminationResultData;
			public DuelResultUI.InfinityResultData InfinityReultsData;
			public string LastAttackerName;
			public string MyLeaderName;
			/// <summary> 결과 다음에 볼 만화 장면 (없으면 null) </summary>
			public string SceneName;
			public string OpponentName;
			public int OpponentLevel;
			public DeckInfo OpponentDeckInfo;
			public DuelResultUI.BlitzChallengeResultData BlitzChallengeResultData;
		}

		/// <summary> 랭킹 대전의 결과 화면 </summary>
		public class SwitchToRankResult : MessageBase
		{
			public ShowResultView PvpData;
			public bool IsWin;
			public bool LastWin;
			public PlayerNo MyPlayerNo;
			public PVPDuelSceneParameter DsParam;
			public TimeSpan ElapsedTime;
			public DuelRewardResult RewardResult;
		}

		/// <summary> 블리츠 대전의 결과 화면 </summary>
		public class SwitchToBlitzResult : SwitchToRankResult
		{
		}

		/// <summary> 랩 아레나(사카아르 아레나) 대전의 결과 화면 </summary>
		public class SwitchToLabArenaResult : MessageBase
		{
			public ShowResultView PvpData;
			public bool IsWin;
			public PlayerNo MyPlayerNo;
			public PVPDuelSceneParameter DsParam;
			public DuelRewardResult RewardResult;
		}

		/// <summary> 로그라이크 지도로 돌아갑니다. IsReset 이면 진행을 처음부터 다시 합니다 (대전에서 졌을 때) </summary>
		public class SwitchToRoguelike : MessageBase
		{
			public bool IsReset;
		}

		/// <summary> 원작 스토리 스테이지의 도입 만화를 보여 줍니다 </summary>
		public class SwitchToOriginalComics : MessageBase
		{
			public OriginalStoryStageData StageData;
		}

		/// <summary> 마지막으로 보낸 결과. 결과 장면이 이것을 보여 줍니다 </summary>
		public MessageBase ResultToShow { get; private set; }

		public bool IsRoguelikeReset { get; private set; }

		[Handler]
		private void OnHandle(SwitchToDuelResult msg)
		{
			ResultToShow = msg;
			Switch(State.DuelResult);
		}

		[Handler]
		private void OnHandle(SwitchToRankResult msg)
		{
			ResultToShow = msg;
			Switch(msg is SwitchToBlitzResult ? State.BlitzResult : State.RankResult);
		}

		[Handler]
		private void OnHandle(SwitchToLabArenaResult msg)
		{
			ResultToShow = msg;
			Switch(State.SakaarArenaResult);
		}

		[Handler]
		private void OnHandle(SwitchToOriginalComics msg)
		{
			new SwitchToCampaignComics
			{
				SceneName = msg.StageData.Comics,
				ComicsStageID = msg.StageData.ID
			}.Dispatch();
		}

		[Handler]
		private void OnHandle(SwitchToRoguelike msg)
		{
			IsRoguelikeReset = msg.IsReset;
			Switch(State.Roguelike);
		}
	}
}
