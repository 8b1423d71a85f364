/*
 * A deck-editor binder slot that shows one card with an upgrade gauge above it and an overlay for
 * cards that cannot be used in blitz mode. SetCard fills in the card, the gauge and the flags for
 * the new, indicator and recommend marks. The flip sequences join the base card flip with a gauge
 * tween that slides the gauge down from 20 units above its rest position and fades it in, or the
 * reverse. ResetCard returns the slot to its hidden, face-down state. Awake must record the
 * gauge's rest position before ResetCard runs, because ResetCard offsets the gauge from it.
 */
using DG.Tweening;
using UnityEngine;
using Melvezo;
using UnityEngine.UI;
using ClientMV.DeckEditor;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using Sirenix.OdinInspector;
using ClientMV.Localization;

namespace ClientMV.UI.DeckEditor
{
	using static ClientMV.Data.DB;
	public class BinderCardSlot : DeckEditorCardSlot
	{
		override public SlotType Type { get { return SlotType.Binder; } }

		// Variables,
		[SceneObject("./UpgradeGauge")]
		private MVProgressBar progressBar = null;
		[SceneObject("./UpgradeGauge")]
		private StatusSelector upgradeStatusSelector = null;
		[SceneObject("./UpgradeGauge")]
		private CanvasGroup gaugeCanvasGroup = null;

		[SceneObject("./Card")]
		private StatusSelector cardStatusSelector = null;

		[SceneObject("./UpgradeGauge/Text")]
		private Text countText = null;

		[SceneObject("./NotUseBlitz")]
		private CanvasGroup notUseBlitz = null;

		/// <summary>
		/// Gauge text shows the current count, then the maximum, for example "3 / 5", with the
		/// first number coloured.
		/// </summary>
		const string STR_CARD_COUNT = "<Color=#ffffff>{0}</color> / {1}";

		/// <summary>
		/// Rest position of the gauge, recorded in Awake; the hidden state puts the gauge 20 units
		/// above it.
		/// </summary>
		Vector3 gaugeStartPos;

		/// <summary>
		/// These flags are cached by SetCard because the hide sequence clears the marks, and the
		/// show sequence puts them back when it completes.
		/// </summary>
		bool isNew = false;
		bool hasIndicator = false;
		bool isRecommand = false;

		#region Animation
		[SerializeField, FoldoutGroup("Gauge Animation")]
		private float moveDuration = 0.25f;
		[SerializeField, FoldoutGroup("Gauge Animation")]
		private float alphaDuration = 0.25f;
		[SerializeField, FoldoutGroup("Gauge Animation")]
		private Ease showEase = Ease.OutCubic;
		[SerializeField, FoldoutGroup("Gauge Animation")]
		private Ease hideEase = Ease.InCubic;

		/// <summary>
		/// The last show or hide sequence built, kept so that OnDestroy can kill it.
		/// </summary>
		Sequence currentSequence;
		#endregion

		protected override void Awake()
		{
			base.Awake();

			gaugeStartPos = progressBar.transform.localPosition;

			ResetCard();
		}

		protected override void OnDestroy()
		{
			// With complete set to false, the completion callbacks do not run on a slot that is
			// being destroyed.
			if(currentSequence != null && currentSequence.IsActive())
				currentSequence.Kill(complete: false);
		}

		protected override void ResetCard()
		{
			base.ResetCard();

			progressBar.SetActive(false);

			// The slot starts face down, with the gauge transparent and raised, so that a later
			// show sequence has a start point to animate from.
			cardView.IsBackSide = true;

			cardStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
			cardStatusSelector.Set("RecommendOff");

			gaugeCanvasGroup.alpha = 0f;

			notUseBlitz.SetActive(false);
			notUseBlitz.alpha = 0f;

			progressBar.transform.localPosition = gaugeStartPos + Vector3.up * 20f;
		}

		public void SetCard(CardElement element, bool isTween)
		{
			SetCard(element);
			// Without a tween, the slot jumps straight to the end values that GetShowGaugeSequence
			// would reach.
			if(isTween == false)
			{
				cardView.IsBackSide = false;
				gaugeCanvasGroup.alpha = 1f;
				notUseBlitz.alpha = 1f;
				progressBar.transform.localPosition = gaugeStartPos;
			}
		}

		public override void SetCard(CardElement element)
		{
			base.SetCard(element);

			if(element == null)
				return;

			// In blitz mode, a card with useBlitz false gets the overlay, a disabled button and no
			// dragging. The overlay stays at alpha 0 until the gauge is shown.
			if((new CardView.IsBlitzMode()).Query() && element.CardData.useBlitz == false)
			{
				notUseBlitz.SetActive(true);
				notUseBlitz.alpha = 0f;
				cardButton.interactable = false;
				Dragable = false;
			}
			else
			{
				// Dragable
				Dragable = !element.IsInDeck;

				cardButton.interactable = true;
				notUseBlitz.SetActive(false);
			}

			isNew = element.IsNewCard;
			hasIndicator = element.HasIndicator;

			progressBar.SetActive(true);

			// Upgrade
			var viewButtons = new DeckEditorSceneModule.ViewButtons { Rarity = element.CardData.rarity };
			// The upgrade view is shown when the ViewButtons query gets no answer, or when the
			// answer allows it.
			bool canViewUpgrade = viewButtons.Query() == false || viewButtons.ViewUpgradeButton;
			// Level 1 shifts both counts up by one. For example, Level 1, Extra 2 and
			// NextLevelUpCount 4 give 3 / 5, while Level 2 with the same values gives 2 / 4.
			int cardLevel = (element.Level != 1) ? element.Extra : element.Extra + 1;
			int cardMaxLevel = (element.Level != 1) ? element.NextLevelUpCount : element.NextLevelUpCount + 1;
			
			// If the maximum is 1 or less, or the upgrade view is hidden, the gauge is hidden.
			if(cardMaxLevel > 1 && canViewUpgrade)
			{
				string state = "UnUpgradeable";

				MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery(EvtaRel.MoneyType.Gold.RawValue);
				query.Query();
				int currentGold = query.Money;
				// Enough copies are already held, so only gold decides between the two upgradeable
				// states.
				if(cardLevel >= cardMaxLevel)
				{
					state = (currentGold < element.NextLevelUpGold) ? "UpgradeableNoCost" : "Upgradeable";
				}
				else
				{
					// Missing copies can be covered with the rarity's particles. For example, 2
					// missing copies at a ratio of 10 need 20 particles.
					CardRarityData rarityData = CardRarityDataRepository.Data[element.CardData.rarity];
					MoneyModule.GetMoneyQuery particlequery = new MoneyModule.GetMoneyQuery(rarityData.ParticleName);
					// A failed query only logs an error; the code then goes on to use the query's
					// Money.
					if(particlequery.Query() == false)
					{
						Trace.Error("Invalid Money Type - Particle");
					}

					int currentParticle = particlequery.Money;
					int missingCount = cardMaxLevel - cardLevel;
					int amountNeedToUpgrade = missingCount * rarityData.RatioOfExtraToParticle;

					if(currentParticle >= amountNeedToUpgrade)
					{
						state = (currentGold < element.NextLevelUpGold) ? "UpgradeableNoCost" : "Upgradeable";
					}
				}
				upgradeStatusSelector.Set(state);

				countText.CheckDefaultFont().text = string.Format(STR_CARD_COUNT, cardLevel, cardMaxLevel);
				progressBar.Value = (float)cardLevel / cardMaxLevel;
			}
			else
			{
				progressBar.SetActive(false);
			}

			isRecommand = element.IsRecommend && element.IsInDeck == false;
			cardStatusSelector.Set(isRecommand ? "RecommendOn" : "RecommendOff");
			cardStatusSelector.Set(isNew ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
		}

		override public Sequence GetFlipFrontsideSequence(bool isImmediatley = false)
		{
			Sequence sequence = DOTween.Sequence();
			// The gauge is joined at the start of the base flip, so the two run in parallel.
			sequence.Append(base.GetFlipFrontsideSequence(isImmediatley));
			sequence.Join(GetShowGaugeSequence(isImmediatley));

			return sequence;
		}

		override public Sequence GetFlipBacksideSequence(bool isImmediatley = false)
		{
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.GetFlipBacksideSequence(isImmediatley));
			sequence.Join(GetHideGaugeSequence(isImmediatley));

			return sequence;
		}

		override public Sequence GetFlipEmptySequence(bool isImmediatley = false)
		{
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.GetFlipEmptySequence(isImmediatley));
			sequence.Join(GetHideGaugeSequence(isImmediatley));

			return sequence;
		}

		Sequence GetShowGaugeSequence(bool isImmediatley = false)
		{
			// Any earlier show tween registered under this slot's hash code is killed first. Only
			// show sequences are registered in the pool.
			ActiveTweenPool.Instance.Kill(this.GetHashCode());

			// Reddot off
			cardStatusSelector.Set("RedDotOff");

			// The move takes half of moveDuration, for example 0.25 gives 0.125 s. Immediate mode
			// scales only the move to near zero; the fades keep alphaDuration.
			float duration = moveDuration * 0.5f * (isImmediatley ? 0.00001f : 1f);
			Sequence sq = DOTween.Sequence();
			sq.Append(progressBar.transform.DOLocalMove(gaugeStartPos, duration).SetEase(showEase));
			// The fade starts after the move, and the blitz overlay fades in together with the
			// gauge.
			sq.Append(DOTween.To(() => gaugeCanvasGroup.alpha, a => gaugeCanvasGroup.alpha = a, 1f, alphaDuration).SetEase(showEase));
			sq.Join(DOTween.To(() => notUseBlitz.alpha, a => notUseBlitz.alpha = a, 1f, alphaDuration).SetEase(showEase));
			sq.OnComplete(() =>
			{
				// Reddot - Indicator
				cardStatusSelector.Set(isNew ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF);
				if(hasIndicator)
				{
					cardStatusSelector.Set("RedDotOn");
				}

				// Reddot - Recommend
				cardStatusSelector.Set(isRecommand ? "RecommendOn" : "RecommendOff" );
			});

			currentSequence = sq;
			ActiveTweenPool.Instance.Add(this.GetHashCode(), sq);

			return sq;
		}

		Sequence GetHideGaugeSequence(bool isImmediatley = false)
		{
			float duration = moveDuration * 0.5f * (isImmediatley ? 0.00001f : 1f);
			Sequence sq = DOTween.Sequence();
			// The marks are cleared as soon as the hide starts, not when it finishes.
			sq.OnStart(() =>
			{
				// Reddot off
				cardStatusSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);
				cardStatusSelector.Set("RecommendOff");
			});
			// Order of the hide: the overlay fade starts at once, then the gauge moves up, then
			// the gauge fades out.
			sq.Join(DOTween.To(() => notUseBlitz.alpha, a => notUseBlitz.alpha = a, 0f, alphaDuration).SetEase(hideEase));
			sq.Append(progressBar.transform.DOLocalMove(gaugeStartPos + Vector3.up * 20f, duration).SetEase(hideEase));
			sq.Append(DOTween.To(() => gaugeCanvasGroup.alpha, a => gaugeCanvasGroup.alpha = a, 0f, alphaDuration).SetEase(hideEase));

			currentSequence = sq;

			return sq;
		}
	}
}
