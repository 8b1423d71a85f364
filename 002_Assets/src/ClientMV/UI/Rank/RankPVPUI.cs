/*
 * Shows the player's ranked tier: the title, translated name, background image and a row of record
 * icons, plus buttons for ranking info and tier-up rewards. The panel hides itself in Awake and
 * appears only when an Initialize message arrives. The tier name and blitz flag stored at that
 * point are later sent with the button messages. The ranking button is visible only when the
 * message marks a competitive arena.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using IxmeZa;
using ClientMV.Localization;
using EvtaRel.Duel;
using Sirenix.OdinInspector;
using ClientMV.Sound;
using ClientMV.UI.Modal;

namespace ClientMV.UI.Rank
{
	public class RankPVPUI : MVUIPartBehaviour
	{
		[SceneObject("./Text_StageNameTitle")]
		TextTranslator tierTitleText;

		[SceneObject("./Text_StageName")]
		UnityEngine.UI.Text tierNameText;

		[SceneObject("./BackgroundImage")]
		UnityEngine.UI.Image backgroundImage;

		[SceneObject("./RecordGroup")]
		UnityEngine.Transform recordGroup;

		[SceneObject("./Button_Rank")]
		UnityEngine.UI.Button rankButton;

		[SceneObject("./Button_UpgradeRewards")]
		UnityEngine.UI.Button tierUpRewardButton;

		/// <summary>
		/// Filled once in Awake from the child record icons, in reversed hierarchy order.
		/// </summary>
		List<UI.StateSelector.StateSelector_V3> recordList;

		string tierName;
		bool isBlitz;

		public class Initialize : MessageBase
		{
			public String TierName;
			public int TierIndex;
			public String TierNameKey;
			public String BackgroundImage;
			public int CurrentTrophyCount;
			public int MaxTrophyCount;
			public Boolean IsBlitz;
			public Boolean IsCompostiveArena;
		}

		public class ShowRankingInfoUI : MessageBase
		{
			public Boolean IsBlitz;
		}

		protected override void Awake()
		{
			base.Awake();

			recordList = new List<UI.StateSelector.StateSelector_V3>(recordGroup.GetComponentsInChildren<UI.StateSelector.StateSelector_V3>());
			// After this reversal, index 0 is the last record icon in the hierarchy, so icons
			// activate from that end.
			recordList.Reverse();

			rankButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click);
				new ShowRankingInfoUI
				{
					IsBlitz = isBlitz
				}.Dispatch();
			});

			tierUpRewardButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click);
				new ModalModule.OpenArenaTierUpRewardPopup
				{
					MyTier = tierName,
					IsBlitz = isBlitz
				}.Dispatch();
			});

			// Stays hidden until the Initialize handler turns it back on.
			gameObject.SetActive(false);
		}

		[Handler]
		void Handler(Initialize msg)
		{
			gameObject.SetActive(true);
			this.tierName = msg.TierName;
			this.isBlitz = msg.IsBlitz;

			// TierIndex is zero-based, so tier 0 displays as 1.
			tierTitleText.SetStringFormatArgs(msg.TierIndex + 1);
			tierTitleText.ApplyTranslate();
			tierNameText.SetTextTranslator(msg.TierNameKey);

			backgroundImage.sprite = BundleResources.Load<UnityEngine.Sprite>(msg.BackgroundImage);

			// With MaxTrophyCount 3, CurrentTrophyCount 1 and five icons, icon 0 is Active, icons
			// 1 and 2 are Deactive, and icons 3 and 4 are hidden.
			for (int i = 0; i < recordList.Count; ++i)
			{
				if (i < msg.MaxTrophyCount)
				{
					recordList[i].SetActive(true);
					recordList[i].Set(i >= msg.CurrentTrophyCount ? "Deactive" : "Active");
				}
				else
				{
					recordList[i].SetActive(false);
				}
			}

			rankButton.SetActive(msg.IsCompostiveArena);
		}
	}
}
