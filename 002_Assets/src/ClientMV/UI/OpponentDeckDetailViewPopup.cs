/*
 * Shows another player's deck: a title with their name, the leader card with its HP and
 * description, and a grid of card slots. Buttons send a friend request and copy the deck. The
 * popup stays transparent until a friend list sync finishes, and either sync outcome makes it
 * visible and opens it. The success callback for friend requests sits in a static field shared by
 * every instance.
 */
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DeckType = ClientMV.DeckEditor.DeckType;

namespace ClientMV.UI
{
	public class OpponentDeckDetailViewPopup : BasePopup
	{
		[Melvezo.SceneObject("./")]
		private CanvasGroup canvasGroup;
		[Melvezo.SceneObject("./Button_Back")]
		private Button closeButton;
		[Melvezo.SceneObject("./Button_AddFriends")]
		private Button addFriendButton;
		[Melvezo.SceneObject("./Button_CopyDeckList")]
		private Button copyDeckList;
		[Melvezo.SceneObject("./TitleText")]
		private Text titleText;
		[Melvezo.SceneObject("./CARD_Leader")]
		private CardView cardView;
		[Melvezo.SceneObject("./LeaderNameText")]
		private Text leaderNameText;
		[Melvezo.SceneObject("./LeaderHpText")]
		private Text leaderHpText;
		[Melvezo.SceneObject("./DescriptionText")]
		private Text descriptionText;
		[Melvezo.SceneObject("./DeckCardList")]
		private Transform deckGroup;
		private string userName;
		private DeckInfo deckInfo;
		private List<StateSelector_V3> slotList;
		private List<CardView> cardList;
		/// <summary>
		/// Created on the first friend request and reused afterwards; it points to a static method,
		/// so it holds no popup instance.
		/// </summary>
		private static Action<bool> friendRequestSentCallback;
		public OpponentDeckDetailViewPopup()
		{
		}
		protected override void Awake()
		{
			base.Awake();
			this.closeButton.onClick.AddListener(delegate()
			{
				SoundModule.PlayUISound(UISound.Cancel, this.closeButton.gameObject);
				this.Close();
			});
			this.addFriendButton.onClick.AddListener(delegate()
			{
				SoundModule.PlayUISound(UISound.Cancel, this.closeButton.gameObject);
				this.AddFriend(this.userName);
			});
			this.copyDeckList.onClick.AddListener(delegate()
			{
				SoundModule.PlayUISound(UISound.Cancel, this.closeButton.gameObject);
				this.CopyDeck(this.deckInfo);
			});
			// Initialize pairs slot i with card view i, so both lists rely on the same child order
			// under deckGroup.
			this.slotList = new List<StateSelector_V3>(this.deckGroup.GetComponentsInChildren<StateSelector_V3>());
			this.cardList = new List<CardView>(this.deckGroup.GetComponentsInChildren<CardView>());
		}
		public void Initialize(string userName, int userLevel, DeckType deckType, DeckInfo deckInfo)
		{
			// Alpha 0 hides the popup while the friend sync is pending, and both sync callbacks
			// restore it.
			this.canvasGroup.alpha = 0f;
			this.userName = userName;
			this.deckInfo = deckInfo;
			TextTranslatorEx.SetTextTranslator(this.titleText, "Text/ViewProfile/Deck", new object[]
			{
				userName
			});
			// The leader card is shown at level 1, while its HP comes from a query that uses the
			// owner's level and deck type.
			LeaderData leaderData = DB.LeaderDataRepository.Find(deckInfo.LeaderCard);
			CardData cardData = DB.CardDataRepository.GetCardData(leaderData.Name);
			string key = cardData.currentAliasKey;
			string[] triggerValue = DB.LeaderDataRepository.GetLeaderTriggerValue(leaderData.Name).ToArray<string>();
			DeckModule.GetLeaderHp getLeaderHp = new DeckModule.GetLeaderHp(deckInfo.LeaderCard, userLevel, deckType);
			getLeaderHp.Query(null);
			this.cardView.Set(cardData, 1, 0);
			TextTranslatorEx.SetTextTranslator(this.leaderNameText, key, new object[0]);
			this.leaderHpText.text = getLeaderHp.HP.ToString();
			// In blitz mode a fixed description key replaces the leader's own text and deck
			// copying is hidden; otherwise the leader description is filled with its trigger
			// values.
			if (new CardView.IsBlitzMode().Query(null))
			{
				TextTranslatorEx.SetTextTranslator(this.descriptionText, "Text/_workbench_ys37003_3/Canvas/LeaderListScrollItem/Contents/Select/SkillText/\uF3FB07EB", new object[0]);
				this.copyDeckList.SetActive(false);
			}
			else
			{
				TextTranslatorEx.SetTextTranslator(this.descriptionText, leaderData.DescKey, triggerValue);
				this.copyDeckList.SetActive(true);
			}
			for (int i = 0; i < this.slotList.Count; i++)
			{
				// Slots past the deck's card count switch to the empty state, and their card views
				// are not set again.
				if (i < deckInfo.Cards.Count)
				{
					CardInfo cardInfo = deckInfo.Cards[i];
					this.slotList[i].Set("HandCard");
					this.cardList[i].Set(DB.CardDataRepository.GetCardData(cardInfo.CardName), cardInfo.Level, 0);
				}
				else
				{
					this.slotList[i].Set("EmptyCard");
				}
			}
			FriendModule friendModule = GameSystem.FindModule<FriendModule>();
			friendModule.FriendSync(delegate(Dictionary<long, UserCacheItem> syncUserCaches)
			{
				// The add-friend button stays visible only when no synced user has the same name.
				this.addFriendButton.SetActive(!syncUserCaches.ToList<KeyValuePair<long, UserCacheItem>>().Exists((KeyValuePair<long, UserCacheItem> x) => x.Value.userName == userName));
				this.canvasGroup.alpha = 1f;
				this.Open();
			}, delegate(string failReason)
			{
				Debug.Log("친구 정보 Sync 실패, reason : " + failReason);
				this.canvasGroup.alpha = 1f;
				this.Open();
			});
		}
		private void AddFriend(string friendName)
		{
			FriendModule friendModule = GameSystem.FindModule<FriendModule>();
			if (OpponentDeckDetailViewPopup.friendRequestSentCallback == null)
			{
				OpponentDeckDetailViewPopup.friendRequestSentCallback = new Action<bool>(OpponentDeckDetailViewPopup.OnFriendRequestSent);
			}
			// Success goes to the shared static callback and failure goes to this instance's
			// handler.
			friendModule.SendFriendRequest(friendName, OpponentDeckDetailViewPopup.friendRequestSentCallback, new Action<string>(this.OnFriendRequestFailed));
		}
		private void CopyDeck(DeckInfo deckInfo)
		{
			// The title label's current text is passed along with the deck info.
			GameSystem.FindModule<DeckModule>().CopyOpponentDeck(this.titleText.text, deckInfo);
		}
		/// <summary>
		/// The same dialogue is shown whatever value success holds.
		/// </summary>
		private static void OnFriendRequestSent(bool success)
		{
			new ModalModule.OpenDialogueMessage
			{
				Description = DB.LocalizationDataRepository.TranslateText("Text/Friend/Popup/FriendRequest"),
				ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm")
			}.Dispatch(null);
		}
		private void OnFriendRequestFailed(string failReason)
		{
			// The error popup gets a localization path prefix plus the raw failure reason.
			new ModalModule.ShowErrorPopupMessage
			{
				LocalizePath = "Text/Friend/Popup/Error/",
				FailReason = failReason
			}.Dispatch(null);
			// A reason of "ALREADY_FRIEND" also hides the add-friend button, since no further
			// request applies.
			if (failReason == "ALREADY_FRIEND")
			{
				this.addFriendButton.SetActive(false);
			}
			Debug.Log("친구 신청 실패, reason : " + failReason);
		}
	}
}
