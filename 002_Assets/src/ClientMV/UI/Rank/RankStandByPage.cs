/*
 * Runs the ranked stand-by screen: time left in the season, a scrolling rank list, and buttons to
 * start a duel or switch the list. The InitializeRankList message delivers the data, which is
 * stored, turned into the remaining-time text and used to fill the list for the current mode. The
 * rank button toggles between near and top users using the stored data, and the start button only
 * dispatches StartRankDuel.
 */
using System;
using ClientMV.Sound;
using ClientMV.UI.PVP;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Rank
{
	public class RankStandByPage : MVUIPartBehaviour
	{
		[SceneObject("./RemainTimeText")]
		private Text remainTimeText;
		[SceneObject("./RankScroll")]
		private MVScrollRect scrollRect;
		[SceneObject("./StartButton")]
		private Button startButton;
		[SceneObject("./MyRankButton")]
		private Button rankButton;
		[SceneObject("./MyRankButton/Text")]
		private Text rankButtonText;
		[SceneObject("./MyRankButton/TextDisable")]
		private Text rankButtonDisableText;

		private bool showMyRank = false; // 내 순위, 상위권 순위
		private PVPRankData pvpRankData;

		public class InitializeRankList : MessageBase
		{
			public PVPRankData PVPRankData;
			public bool isMyRank;
		}

		public class StartRankDuel : MessageBase
		{
		}

		protected override void Awake()
		{
			base.Awake();

			startButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click);
				new StartRankDuel().Dispatch();
			});

			rankButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click);

				showMyRank = !showMyRank;
				ChangeTextButton(showMyRank);

				// 토글 버튼!
				// 내 순위 할 때에는 near유저
				var dataSource = showMyRank ? pvpRankData.NearUsers : pvpRankData.TopUsers;
				// Near users scroll to the middle entry, so 11 near users give index 5; top users
				// start at index 0.
				var scrollIndex = showMyRank ? pvpRankData.NearUsers.Count / 2 : 0;

				scrollRect.SetData(dataSource, 0, scrollIndex);
			});

			scrollRect.Init();

			// Labels the button for the starting mode, which is the top list because showMyRank
			// begins false.
			ChangeTextButton(showMyRank);
		}

		#region Receive Message
		[Handler]
		private void OnHandler(InitializeRankList msg)
		{
			pvpRankData = msg.PVPRankData;

			var remainTime = pvpRankData.SeasonEndTime;
			// Days are the floor of TotalDays; 2 days 5 hours 7 minutes shows as 02:05:07.
			var remainTimeText = $"{Math.Floor(remainTime.TotalDays):00}:{remainTime.Hours:00}:{remainTime.Minutes:00}";
			this.remainTimeText.text = remainTimeText;

			var scrollIndex = showMyRank ? pvpRankData.NearUsers.Count / 2 : 0;
			scrollRect.SetData(showMyRank ? pvpRankData.NearUsers : pvpRankData.TopUsers, 0, scrollIndex);

			// The toggle is enabled only when the message says the player has a rank of their own.
			rankButton.interactable = msg.isMyRank;
		}
		#endregion

		private void ChangeTextButton(bool showMyRank)
		{
			// The label names the mode the button switches to, not the one currently shown.
			string text = showMyRank ? "Text/RankStanby/TopRankButton" : "Text/RankStanby/MyRankButton";
			TextTranslatorEx.SetTextTranslator(rankButtonText, text, new object[0]);
			TextTranslatorEx.SetTextTranslator(rankButtonDisableText, text, new object[0]);
		}
	}
}
