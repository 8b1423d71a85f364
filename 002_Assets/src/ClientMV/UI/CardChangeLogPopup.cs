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
			this.afterCard.Set(beforeCardData, level, 0);
			this.beforeCard.RenderNow();
			this.afterCard.Set(afterCardData, level, 0);
			string text = afterCardData.rarity.ToString() + "Particle";
			MoneyModule.GetMoneyQuery getMoneyQuery = new MoneyModule.GetMoneyQuery(text);
			this.particleGroup.Set(text);
			Text text2 = this.particleCounText.CheckDefaultFont();
			string text3;
			if (getMoneyQuery.Query(null))
			{
				text3 = ValueTextUpdater.GetLocaleValue(getMoneyQuery.Money);
			}
			else
			{
				int num = 0;
				text3 = num.ToString();
			}
			text2.text = text3;
			this.decomposableText.SetStringFormatArgs(new object[]
			{
				count
			});
			this.decomposableText.ApplyTranslate(null);
			int characterAttackByLevel = DuelCalculator.GetCharacterAttackByLevel(beforeCardData.atk, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, beforeCardData.rarity, LeaderSkillType.None);
			int characterHpByLevel = DuelCalculator.GetCharacterHpByLevel(beforeCardData.hp, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, beforeCardData.rarity, LeaderSkillType.None);
			List<string> triggerValueByLevel = TriggerDataRepository.GetTriggerValueByLevel(beforeCardData, level);
			this.beforeCostText.CheckDefaultFont().text = beforeCardData.cost.ToString();
			this.beforeAtkText.CheckDefaultFont().text = characterAttackByLevel.ToString();
			this.beforeHpText.CheckDefaultFont().text = characterHpByLevel.ToString();
			TextTranslatorEx.SetTextTranslator(this.beforeDescText, beforeCardData.textKey, triggerValueByLevel.ToArray());
			int characterAttackByLevel2 = DuelCalculator.GetCharacterAttackByLevel(afterCardData.atk, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, afterCardData.rarity, LeaderSkillType.None);
			int characterHpByLevel2 = DuelCalculator.GetCharacterHpByLevel(afterCardData.hp, DB.CardLevelEnhanceDataRepository.EnhanceTable, level, afterCardData.rarity, LeaderSkillType.None);
			List<string> triggerValueByLevel2 = TriggerDataRepository.GetTriggerValueByLevel(afterCardData, level);
			this.afterCostText.CheckDefaultFont().text = afterCardData.cost.ToString();
			this.afterAtkText.CheckDefaultFont().text = characterAttackByLevel2.ToString();
			this.afterHpText.CheckDefaultFont().text = characterHpByLevel2.ToString();
			TextTranslatorEx.SetTextTranslator(this.afterDescText, afterCardData.textKey, triggerValueByLevel2.ToArray());
			int num2 = afterCardData.cost - beforeCardData.cost;
			if (num2 > 0)
			{
				this.diffCostText.CheckDefaultFont().text = "+" + num2;
			}
			else if (num2 < 0)
			{
				this.diffCostText.CheckDefaultFont().text = num2.ToString();
			}
			else
			{
				this.diffCostText.CheckDefaultFont().text = string.Empty;
				this.beforeCostText.transform.parent.SetActive(false);
				this.afterCostText.transform.parent.SetActive(false);
			}
			int num3 = characterAttackByLevel2 - characterAttackByLevel;
			if (num3 > 0)
			{
				this.diffAtkText.CheckDefaultFont().text = "+" + num3;
			}
			else if (num3 < 0)
			{
				this.diffAtkText.CheckDefaultFont().text = num3.ToString();
			}
			else
			{
				this.diffAtkText.CheckDefaultFont().text = string.Empty;
				this.beforeAtkText.transform.parent.SetActive(false);
				this.afterAtkText.transform.parent.SetActive(false);
			}
			int num4 = characterHpByLevel2 - characterHpByLevel;
			if (num4 > 0)
			{
				this.diffHpText.CheckDefaultFont().text = "+" + num4;
			}
			else if (num4 < 0)
			{
				this.diffHpText.CheckDefaultFont().text = num4.ToString();
			}
			else
			{
				this.diffHpText.CheckDefaultFont().text = string.Empty;
				this.beforeHpText.transform.parent.SetActive(false);
				this.afterHpText.transform.parent.SetActive(false);
			}
			int num5 = this.beforeDescText.text.CompareTo(this.afterDescText.text);
			if (num5 == 0)
			{
				this.beforeDescText.SetActive(false);
				this.afterDescText.SetActive(false);
				this.lineGroup.SetActive(false);
			}
			this.decomposeButton.interactable = (count > 0);
			this.Open();
			base.StartCoroutine(this.InitializeLayoutGroup());
		}
		private IEnumerator InitializeLayoutGroup()
		{
			yield return null;
			this.layoutGroup.enabled = false;
			this.layoutGroup.enabled = true;
			yield return null;
			this.layoutGroup.enabled = false;
			this.layoutGroup.enabled = true;
		}

		public class Call_DecomposePopup : MessageBase
		{
			public string CardName;
		}
	}
}
