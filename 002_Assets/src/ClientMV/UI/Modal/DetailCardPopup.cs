/*
 * Shows a card enlarged with its translated summary and, optionally, a gauge of owned copies
 * against the next level's requirement. Both public Initialize overloads feed a private one, which
 * stores the start position, binds the card and opens the popup. The popup's open and close tweens
 * animate from that stored position and back. While the popup is open, Update messages for the
 * same card refresh the gauge.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Protocol;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.Modal
{
	/// <summary>
	/// 카드 상세 팝업: 카드 상세 뷰, 강화 게이지(보유 수량), 카드 설명
	/// </summary>
	public class DetailCardPopup : BasePopup
	{
		/// <summary>
		/// 카드 보유 수량이 바뀌었을 때 (골드 구매 등)
		/// </summary>
		public class Update : MessageBase
		{
			public CardRow CardRow;
		}

		[SceneObject("./")]
		DetailCardUIAnimation cardUIAnimation;
		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;
		[SceneObject("./CARD_Detail")]
		CardViewDetailLayout cardView;
		[SceneObject("./UpgradeGauge")]
		MVProgressBar progressBar;
		[SceneObject("./UpgradeGauge/Text")]
		Text upgradeCountText;
		[SceneObject("./FlowText")]
		FlowText flowText;

		CardData cardData;
		Vector3 startPosition;

		protected override void Awake()
		{
			base.Awake();

			bgTrigger.AddListener(() =>
			{
				Close();
				SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
			});
		}

		public void Initialize(CardRow cardRow, bool setupUpgrade, bool isRelativeCardPopup, Vector3 startPosition)
		{
			Initialize(cardRow.cardName.RawValue, cardRow.level, cardRow.extra, setupUpgrade, startPosition);
		}

		public void Initialize(CardInfo cardInfo, bool setupUpgrade, bool isRelativeCardPopup, Vector3 startPosition)
		{
			// CardInfo carries no extra count, so the gauge starts from zero owned copies.
			Initialize(cardInfo.CardName, cardInfo.Level, 0, setupUpgrade, startPosition);
		}

		void Initialize(string cardName, int level, int extra, bool setupUpgrade, Vector3 startPosition)
		{
			// Stored before Open so that GetOpenSequence animates from this call's position.
			this.startPosition = startPosition;

			cardData = DB.CardDataRepository.GetCardData(cardName);
			cardView.Set(cardData, level);
			cardUIAnimation.SetCard(cardView.transform);

			progressBar.SetActive(setupUpgrade);
			if (setupUpgrade)
			{
				SetupUpgrade(level, extra);
			}

			flowText.Stop();
			flowText.Init(DB.LocalizationDataRepository.TranslateText(cardData.summaryKey));
			flowText.Play();

			Open();
		}

		void SetupUpgrade(int level, int extra)
		{
			// For example, a required count of 10 with 3 extra shows "3/10" and a 0.3 fill. A
			// required count of 1 or less shows only the extra count, "+4" for 4 or "0" for none,
			// with a full bar.
			var nextLevelCardCount = DB.CardLevelUpRepository.GetRequiredCount(cardData.rarity, level);

			if (nextLevelCardCount > 1)
			{
				upgradeCountText.CheckDefaultFont().text = $"{extra}/{nextLevelCardCount}";
				progressBar.Value = extra / (float)nextLevelCardCount;
			}
			else
			{
				upgradeCountText.CheckDefaultFont().text = $"{(extra > 0 ? "+" : string.Empty)}{extra}";
				progressBar.Value = 1f;
			}
		}

		[Handler]
		void Handler(Update msg)
		{
			// Ignores messages that arrive before any card is shown, and messages for other cards,
			// matched by raw card name.
			if (cardData == null || msg.CardRow == null || msg.CardRow.cardName.RawValue != cardData.name)
				return;

			if (progressBar.gameObject.activeSelf)
			{
				SetupUpgrade(msg.CardRow.level, msg.CardRow.extra);
			}
		}

		public override Tween GetOpenSequence()
		{
			return cardUIAnimation.Show(startPosition);
		}

		public override Tween GetCloseSequence()
		{
			return cardUIAnimation.Hide();
		}
	}
}
