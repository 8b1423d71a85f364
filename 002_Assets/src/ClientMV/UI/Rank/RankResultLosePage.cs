/*
 * Fills the lose screen of a ranked duel from a RankResultUIData. It sets the title and play time,
 * both player names and both leaders' character art, and adds an optional effect layer over the
 * opponent's leader. Init does this in one pass and ends by rebuilding the row of the opponent's
 * deck cards through InitDeckGroup. That method empties the row and then creates one card view per
 * card. The three buttons are public so other code can attach their handlers.
 */
using ClientMV.AssetBundle;
using DG.Tweening;
using IxmeZa;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientMV.Data;

namespace ClientMV.UI.Rank
{
	using static ClientMV.Data.DB;
	public class RankResultLosePage : UIBehaviour
	{
		#region Field
		[TitleAttribute("Duel", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text titleText;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text playTimeText;
		[TitleAttribute("My Player", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text myPlayerNameText;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Image myLeaderImage;
		[TitleAttribute("Opponent Player", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text opponentPlayerNameText;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Image opponentLeaderImage;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Image opponentLeaderFx;
		[TitleAttribute("Deck", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		Text deckNameText;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		HorizontalLayoutGroup deckGroup;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		GameObject cardPrefab;
		[TitleAttribute("Button", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		public Button saveReplayButton;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		public Button saveDeckButton;
		[Indent(1)]
		[FoldoutGroup("Object Link", false)]
		[SerializeField]
		public Button requestFriendButton;
		#endregion

		/// <summary>
		/// Scale applied to x and y of every card created in the deck row; z is set to 0.
		/// </summary>
		[TitleAttribute("Deck Property", null, TitleAlignments.Left, true, true)]
		[Indent(1)]
		[SerializeField]
		private float cardScale = 0.6f;

		/// <summary>
		/// Format for the deck row heading; {0} receives the opponent's name.
		/// </summary>
		private const string STR_OPPONENT_DECK = "{0}님이 사용한 카드";
		/// <summary>
		/// Minutes and seconds are inserted as plain integers with no zero padding, so 3 minutes 5
		/// seconds renders as PLAY TIME 3:5.
		/// </summary>
		private const string STR_PLAY_TIME = "PLAY TIME {0}:{1}";


		public void Init(RankResultUIData uiData)
		{
			titleText.text = uiData.TitleText;
			playTimeText.text = string.Format(STR_PLAY_TIME, uiData.PlayTime.Minutes, uiData.PlayTime.Seconds);

			myPlayerNameText.text = uiData.MyName;
			opponentPlayerNameText.text = uiData.OpponentName;

			myLeaderImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(uiData.MyLeader, "character");
			myLeaderImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);

			// The effect sprite is optional. If the load yields nothing, the effect image is
			// hidden; otherwise it is shown at the sprite's native size.
			var leaderFxSprite = AssetBundleManager.LoadCardAsset<Sprite>(uiData.OpponentLeader, "fx");
			if (leaderFxSprite)
			{
				opponentLeaderFx.SetActive(true);
				opponentLeaderFx.sprite = leaderFxSprite;
				opponentLeaderFx.SetNativeSize();
			}
			else
			{
				opponentLeaderFx.SetActive(false);
			}

			opponentLeaderImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(uiData.OpponentLeader, "character");
			opponentLeaderImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);

			deckNameText.text = string.Format(STR_OPPONENT_DECK, uiData.OpponentName);
			InitDeckGroup(uiData.OpponentDeckInfo);
		}
		public void Show()
		{
		}
		public void Hide()
		{
		}
		/// <summary>
		/// Rebuilds the card row. deckInfo must be non-null because its Cards are enumerated.
		/// </summary>
		void InitDeckGroup(DeckInfo deckInfo = null)
		{
			// The child count is read once and child 0 is destroyed on each pass. DestroyImmediate
			// removes the child at once and shifts the rest down, so indexing by i would skip
			// children.
			var childCnt = deckGroup.transform.childCount;
			for (int i = 0; i < childCnt; i++)
			{
				DestroyImmediate(deckGroup.transform.GetChild(0).gameObject);
			}

			foreach (var card in deckInfo.Cards)
			{
				var newCard = Instantiate(cardPrefab, deckGroup.transform);
				newCard.name = "CardSprite";
				var cardRT = newCard.GetComponent<RectTransform>();
				// A top-left pivot makes scaled-down cards anchor at their top-left corner inside
				// the layout group.
				cardRT.pivot = new Vector2(0f, 1f);

				newCard.transform.localScale = new Vector3(cardScale, cardScale, 0);
				CardView newCardView = newCard.GetComponent<CardView>();

				// Card data is looked up by name, while the level comes from the deck entry
				// itself.
				var cardData = CardDataRepository.GetCardData(card.CardName);

				newCardView.Set(cardData, card.Level);
			}
		}
	}
}
