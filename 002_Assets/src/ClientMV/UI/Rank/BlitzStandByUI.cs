/*
 * Drives a deck standby panel whose buttons play a click sound and dispatch messages for
 * selecting, editing or viewing a deck and for starting a duel. The InitializeDeck handler decides
 * which deck button shows, whether the detail view and start buttons are enabled, and then
 * refreshes the deck display. SelectDeck passes the leader card data and card list to other parts
 * through messages, and it runs again whenever DeckModule reports a change to the current deck.
 * The detail view popup reads the useSelectButton and deckType values that the handler stored.
 */
using System;
using Melvezo;
using IxmeZa;
using ClientMV.Data;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Tab;
using UnityEngine;
using ClientMV.DeckEditor;
using EvtaRel;
using ClientMV.UI.ArenaPreparation;
using DeckType = ClientMV.DeckEditor.DeckType;
using DeckInfo = EvtaRel.DeckInfo;

namespace ClientMV.UI.Rank
{
	using static ClientMV.Data.DB;
	public class RankStandByUI : MVUIPartBehaviour
	{
		[SceneObject("./Button_DeckSelect/Text")]
		UnityEngine.UI.Text deckSelectButtonText;

		[SceneObject("./Button_DeckSelect")]
		UnityEngine.UI.Button deckSelectButton;

		[SceneObject("./Button_DeckEdit")]
		UnityEngine.UI.Button deckEditButton;

		[SceneObject("./Button_DeckDetailView")]
		UnityEngine.UI.Button deckDetailViewButton;

		[SceneObject("./StartButton")]
		UnityEngine.UI.Button startButton;

		/// <summary>
		/// Set only by InitializeDeck; chooses between the select and edit buttons, and the detail
		/// view popup receives it as DeckSelectable.
		/// </summary>
		Boolean useSelectButton;
		DeckType deckType;

		public class StartDuel : MessageBase
		{
		}

		public class InitializeDeck : MessageBase
		{
			public bool UseSelectButton;
			public bool IsValidDeck;
			public DeckType DeckType;
			public DeckInfo DeckInfo;
		}

		public class GoDeckEditor : MessageBase
		{
		}

		protected override void Awake()
		{
			base.Awake();

			deckSelectButton.onClick.AddListener(DeckSelectButtonClick);
			deckEditButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click, deckEditButton.gameObject);
				new GoDeckEditor().Dispatch();
			});
			deckDetailViewButton.onClick.AddListener(DeckDetailViewButtonClick);
			startButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click);
				new StartDuel().Dispatch();
			});
		}

		[Handler]
		void Handler(InitializeDeck msg)
		{
			useSelectButton = msg.UseSelectButton;
			deckType = msg.DeckType;
			// Exactly one of the select and edit buttons is visible at a time.
			deckSelectButton.SetActive(useSelectButton);
			deckEditButton.SetActive(!useSelectButton);

			// Enabled only if at least one card has a non-empty name, so a deck with no cards or
			// only unnamed slots disables the detail view.
			deckDetailViewButton.interactable = msg.DeckInfo.Cards.Exists(x => !string.IsNullOrEmpty(x.CardName));
			SelectDeck(msg.DeckInfo);
			startButton.interactable = msg.IsValidDeck;
		}

		[Handler]
		void Handler(DeckModule.UpdateCurrentDeck msg)
		{
			// Only the name, leader and card list are refreshed here; the start and detail-button
			// states stay as the last InitializeDeck set them.
			SelectDeck(msg.DeckInfo);
		}

		void SelectDeck(DeckInfo deckInfo)
		{
			deckSelectButtonText.text = deckInfo.GetDisplayName();

			// The leader's alias key and its card data both go to DeckLeader, so the leader card
			// must exist in the repository.
			var leaderCardData = CardDataRepository.GetCardData(deckInfo.LeaderCard);
			new DeckLeader.InitDeckLeader
			{
				LeaderName = leaderCardData.currentAliasKey,
				LeaderCardData = leaderCardData
			}.Dispatch();
			new DeckCardList.InitDeckCardList { CardInfos = deckInfo.Cards }.Dispatch();
		}

		void DeckSelectButtonClick()
		{
			SoundModule.PlayUISound(UISound.Click, deckSelectButton.gameObject);
			new ModalModule.OpenDeckSelectDropdownPopup
			{
				// The button's world position becomes screen coordinates through the main camera
				// so the dropdown opens at the button, and Rect gives the button's local size.
				startPosition = Camera.main.WorldToScreenPoint(deckSelectButton.transform.position),
				Rect = (deckSelectButton.transform as RectTransform).rect,
			}.Dispatch();
		}

		void DeckDetailViewButtonClick()
		{
			SoundModule.PlayUISound(UISound.Click, deckDetailViewButton.gameObject);
			new ModalModule.OpenDeckDetailViewPopup { DeckSelectable = useSelectButton, DeckType = deckType }.Dispatch();
		}
	}
}
