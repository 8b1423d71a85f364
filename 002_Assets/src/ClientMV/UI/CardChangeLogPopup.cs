/*
 * Fills a popup that compares one card before and after a balance change at a single level. Attack
 * and HP are computed for both versions, differences are shown with a sign, and rows that did not
 * change are hidden. The decompose button passes the stored card name on through
 * Call_DecomposePopup. A coroutine then refreshes the layout after rows have been shown or hidden.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class CardChangeLogPopup : BasePopup
	{
		[Melvezo.SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;
		[Melvezo.SceneObject("./ParticleGroup")]
		private StateSelector_V3 particleGroup;
		[Melvezo.SceneObject("./Text_Particle")]
		private Text particleCounText;
		[Melvezo.SceneObject("./CardGroup")]
		private LayoutGroup layoutGroup;
		[Melvezo.SceneObject("./CARD_Detail_Before")]
		private GraphicRenderTexture beforeCard;
		[Melvezo.SceneObject("./CARD_Detail_After")]
		private CardView afterCard;
		[Melvezo.SceneObject("./DecomposableText")]
		private TextTranslator decomposableText;
		[Melvezo.SceneObject("./BeforeBalance/Text_Cost")]
		private Text beforeCostText;
		[Melvezo.SceneObject("./BeforeBalance/Text_Atk")]
		private Text beforeAtkText;
		[Melvezo.SceneObject("./BeforeBalance/Text_Hp")]
		private Text beforeHpText;
		[Melvezo.SceneObject("./BeforeBalance/Text_Description")]
		private Text beforeDescText;
		[Melvezo.SceneObject("./AfterBalance/Text_Cost")]
		private Text afterCostText;
		[Melvezo.SceneObject("./AfterBalance/Text_Atk")]
		private Text afterAtkText;
		[Melvezo.SceneObject("./AfterBalance/Text_Hp")]
		private Text afterHpText;
		[Melvezo.SceneObject("./AfterBalance/Text_Description")]
		private Text afterDescText;
		[Melvezo.SceneObject("./AfterBalance/Text_DiffCost")]
		private Text diffCostText;
		[Melvezo.SceneObject("./AfterBalance/Text_DiffAtk")]
		private Text diffAtkText;
		[Melvezo.SceneObject("./AfterBalance/Text_DiffHp")]
		private Text diffHpText;
		[Melvezo.SceneObject("./BalanceLineGroup")]
		private GameObject lineGroup;
		[Melvezo.SceneObject("./Button_Decompose")]
		private Button decomposeButton;
		/// <summary>
		/// Holds the after card's name; Initialize sets it and the decompose button sends it.
		/// </summary>
		private string cardName;
		public CardChangeLogPopup()
		{
		}
		protected override void Awake()
		{
			base.Awake();
			this.bgTrigger.AddListener(delegate
			{
				this.Close();
				SoundModule.PlayUISound(UISound.Confirm, this.bgTrigger);
			});
			// Pressing decompose closes this popup at once and asks for the decompose popup for
			// the same card.
			this.decomposeButton.onClick.AddListener(delegate
			{
				this.QuickClose();
				SoundModule.PlayUISound(UISound.Cancel, this.decomposeButton.gameObject);
				new CardChangeLogPopup.Call_DecomposePopup
				{
					CardName = this.cardName
				}.Dispatch(null);
			});
		}
		public void Initialize(CardData beforeCardData, CardData afterCardData, int level, int count)
		{
			this.cardName = afterCardData.name;
			// afterCard holds the before data when beforeCard.RenderNow runs, and only then
			// switches to the after data, so RenderNow sees the view while it still shows the
			// before card.
			this.afterCard.Set(beforeCardData, level, 0);
			this.beforeCard.RenderNow();
			this.afterCard.Set(afterCardData, level, 0);
			// The particle currency is named from the after card's rarity plus "Particle", and the
			// label shows 0 when the money query fails.
			string particleMoneyName = afterCardData.rarity.ToString() + "Particle";
			MoneyModule.GetMoneyQuery getMoneyQuery = new MoneyModule.GetMoneyQuery(particleMoneyName);
			this.particleGroup.Set(particleMoneyName);
			Text particleCountLabel = this.particleCounText.CheckDefaultFont();
			string particleCount;
			if (getMoneyQuery.Query(null))
			{
				particleCount = ValueTextUpdater.GetLocaleValue(getMoneyQuery.Money);
			}
			else
			{
				particleCount = 0.ToString();
			}
			particleCountLabel.text = particleCount;
			// count fills the decomposable text and also decides, further down, whether the
			// decompose button can be pressed.
			this.decomposableText.SetStringFormatArgs(new object[]
			{
				count
			});
			this.decomposableText.ApplyTranslate(null);
			// Attack and HP for both versions are scaled by the same level through the enhance
			// table with no leader skill, so the differences compare like with like.
			int beforeAtk = DuelCalculator.GetCharacterAttackByLevel(beforeCardData.atk, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, beforeCardData.rarity, LeaderSkillType.None);
			int beforeHp = DuelCalculator.GetCharacterHpByLevel(beforeCardData.hp, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, beforeCardData.rarity, LeaderSkillType.None);
			List<string> beforeTriggerValues = TriggerDataRepository.GetTriggerValueByLevel(beforeCardData, level);
			this.beforeCostText.CheckDefaultFont().text = beforeCardData.cost.ToString();
			this.beforeAtkText.CheckDefaultFont().text = beforeAtk.ToString();
			this.beforeHpText.CheckDefaultFont().text = beforeHp.ToString();
			TextTranslatorEx.SetTextTranslator(this.beforeDescText, beforeCardData.textKey, beforeTriggerValues.ToArray());
			int afterAtk = DuelCalculator.GetCharacterAttackByLevel(afterCardData.atk, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, afterCardData.rarity, LeaderSkillType.None);
			int afterHp = DuelCalculator.GetCharacterHpByLevel(afterCardData.hp, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, afterCardData.rarity, LeaderSkillType.None);
			List<string> afterTriggerValues = TriggerDataRepository.GetTriggerValueByLevel(afterCardData, level);
			this.afterCostText.CheckDefaultFont().text = afterCardData.cost.ToString();
			this.afterAtkText.CheckDefaultFont().text = afterAtk.ToString();
			this.afterHpText.CheckDefaultFont().text = afterHp.ToString();
			TextTranslatorEx.SetTextTranslator(this.afterDescText, afterCardData.textKey, afterTriggerValues.ToArray());
			// A positive difference gets an explicit plus sign, so cost 3 before and 5 after shows
			// "+2". A negative one already carries its minus, so 4 to 2 shows "-2". An equal value
			// blanks the difference and hides the parent objects of both cost labels.
			int costDiff = afterCardData.cost - beforeCardData.cost;
			if (costDiff > 0)
			{
				this.diffCostText.CheckDefaultFont().text = "+" + costDiff;
			}
			else if (costDiff < 0)
			{
				this.diffCostText.CheckDefaultFont().text = costDiff.ToString();
			}
			else
			{
				this.diffCostText.CheckDefaultFont().text = string.Empty;
				this.beforeCostText.transform.parent.SetActive(false);
				this.afterCostText.transform.parent.SetActive(false);
			}
			// The same sign rule as cost, applied to the level-scaled attack values.
			int atkDiff = afterAtk - beforeAtk;
			if (atkDiff > 0)
			{
				this.diffAtkText.CheckDefaultFont().text = "+" + atkDiff;
			}
			else if (atkDiff < 0)
			{
				this.diffAtkText.CheckDefaultFont().text = atkDiff.ToString();
			}
			else
			{
				this.diffAtkText.CheckDefaultFont().text = string.Empty;
				this.beforeAtkText.transform.parent.SetActive(false);
				this.afterAtkText.transform.parent.SetActive(false);
			}
			// The same sign rule again, applied to the level-scaled HP values.
			int hpDiff = afterHp - beforeHp;
			if (hpDiff > 0)
			{
				this.diffHpText.CheckDefaultFont().text = "+" + hpDiff;
			}
			else if (hpDiff < 0)
			{
				this.diffHpText.CheckDefaultFont().text = hpDiff.ToString();
			}
			else
			{
				this.diffHpText.CheckDefaultFont().text = string.Empty;
				this.beforeHpText.transform.parent.SetActive(false);
				this.afterHpText.transform.parent.SetActive(false);
			}
			// Descriptions are compared by the text the two labels hold at this point; when they
			// are equal, both labels and the line group are hidden.
			int descComparison = this.beforeDescText.text.CompareTo(this.afterDescText.text);
			if (descComparison == 0)
			{
				this.beforeDescText.SetActive(false);
				this.afterDescText.SetActive(false);
				this.lineGroup.SetActive(false);
			}
			// With no copies to decompose, the button stays visible but cannot be pressed.
			this.decomposeButton.interactable = (count > 0);
			this.Open();
			base.StartCoroutine(this.InitializeLayoutGroup());
		}
		/// <summary>
		/// Waits a frame, then disables and re-enables the layout group, and does this twice over
		/// two frames. Re-enabling a Unity layout group marks its layout for rebuild, so sizes
		/// settled after the texts and hidden rows change are applied.
		/// </summary>
		private IEnumerator InitializeLayoutGroup()
		{
			yield return null;
			this.layoutGroup.enabled = false;
			this.layoutGroup.enabled = true;
			yield return null;
			this.layoutGroup.enabled = false;
			this.layoutGroup.enabled = true;
		}

		/// <summary>
		/// Message that carries the card name to whatever opens the decompose popup.
		/// </summary>
		public class Call_DecomposePopup : MessageBase
		{
			public string CardName;
		}
	}
}
