/*
 * Fills one row of the leader selection list with the leader's card, name, HP and skill text. The
 * row is marked current when its leader matches the static currentLeaderName, which
 * LeaderSelectPopup sets before filling the list. A click dispatches a SelectLeader message only
 * for a different leader, then runs the row's OnSelect callback and plays a click sound. SetData
 * must run before any click, because the handler reads scrollData.
 */
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Localization;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DeckEditor
{
	using static ClientMV.Data.DB;
	public class LeaderScrollItem : ScrollItem
	{
		[SceneObject("./")]
		private Button button;
		[SceneObject("./CARD_Leader")]
		private CardViewLayout leader;
		[SceneObject("./Select")]
		private StatusSelector statusSelector;
		[SceneObject("./LeaderName")]
		private Text leaderNameText;
		[SceneObject("./LeaderHpText")]
		private Text leaderHpText;
		[SceneObject("./SkillText")]
		private Text skillText;
		/// <summary>
		/// Shared by every row.
		/// </summary>
		public static string currentLeaderName;

		private LeaderScrollItemData scrollData;

		protected override void Awake()
		{
			base.Awake();

			button.onClick.AddListener(() =>
			{
				if (currentLeaderName != scrollData.LeaderData.Name)
				{
					// 현재 리더 발판 변경
					SelectLeader msg = new SelectLeader();
					msg.LeaderName = scrollData.LeaderData.Name;
					msg.Dispatch();
				}

				if (scrollData.OnSelect != null)
				{
					scrollData.OnSelect();
				}

				ClientMV.Sound.SoundModule.PlayUISound(ClientMV.Sound.UISound.Click, button.gameObject);
			});
		}

		public override void SetData(IScrollItemData data)
		{
			// The rest of the method reads this result directly, so only LeaderScrollItemData is
			// usable here.
			scrollData = data as LeaderScrollItemData;

			CardData cardData = CardDataRepository.GetCardData(scrollData.LeaderData.Name);
			string alias = cardData.currentAliasKey;

			if (LeaderDataRepository.IsPlayerCharacterName(scrollData.LeaderData.Name))
			{
				//플레이어 캐릭터의 경우 별명 대신 닉네임이 표시된다
				var component = GameSystem.FindModule<ServerDataModule>();
				// If the user name is empty, the alias key is used, the same as for other leaders.
				if (!component.UserName.IsNullOrEmpty())
				{
					FontManager.CheckDefaultFont(leaderNameText).text = component.UserName;
				}
				else
				{
					leaderNameText.SetTextTranslator(alias);
				}
			}
			else
			{
				leaderNameText.SetTextTranslator(alias);
			}

			//hp
			var getHp = new DeckModule.GetLeaderHp(cardData.name, 0, scrollData.DeckType);
			getHp.Query(null);
			leaderHpText.text = getHp.HP.ToString();

			// 스킬 변수
			var isBlitz = new CardView.IsBlitzMode();
			// In blitz mode, a fixed text key replaces the leader's description and trigger
			// values.
			if (isBlitz.Query(null))
				skillText.SetTextTranslator("Text/_workbench_user01_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/F3FB07EB");
			else
			{
				string[] triggerValues = LeaderDataRepository.GetLeaderTriggerValue(scrollData.LeaderData.Name).ToArray();
				skillText.SetTextTranslator(scrollData.LeaderData.DescKey, triggerValues);
			}
			leader.Set(cardData, 1);

			// Picks the selector state from the static name, so only the row whose leader name
			// matches it shows "Current".
			if (scrollData.LeaderData.Name == currentLeaderName)
			{
				statusSelector.Set("Current");
			}
			else
			{
				statusSelector.Set("Default");
			}
		}
		public string GetLeaderName()
		{
			// Returns an empty string before SetData has run.
			if (scrollData != null)
				return scrollData.LeaderData.Name;

			return string.Empty;
		}

		/// <summary>
		/// Message dispatched on click, carrying the chosen leader's name.
		/// </summary>
		public class SelectLeader : MessageBase
		{
			public string LeaderName;
		}
	}
}
