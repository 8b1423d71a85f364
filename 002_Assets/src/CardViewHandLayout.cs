/*
 * Hand-sized card layout that fills name, description, power, life, cost, level, rarity, logo,
 * warning band and synergy icon from card data. Set first picks normal or blitz view type from the
 * current mode and then chooses which stat fields and description the card shows. Each frame,
 * Update compares the card's face normal with the cached canvas camera and toggles the back side,
 * and the IsBackSide override hides the front groups while the back shows. Glow fading uses one
 * looping tween that is created on the first SetFade and then only repositioned in time.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

public class CardViewHandLayout : CardViewLayout
{
	[SceneObject("./NameText")]
	private Text characterNameText;

	[SceneObject("./DescriptionText")]
	private Text descriptionText;

	[SceneObject("./PowerText")]
	private Text powerText;

	[SceneObject("./LifeText")]
	private Text lifeText;

	[SceneObject("./LevelText")]
	private Text levelText;

	[SceneObject("./CostText")]
	private Text costText;

	[SceneObject("./CostInfo")]
	private Transform costGroup;

	[SceneObject("./InfoGroup")]
	private ClientMV.UI.StatusSelector selector;

	[SceneObject("./Groups")]
	private Transform groups;

	[SceneObject("./Groups")]
	private ClientMV.UI.StatusSelector raritySelector;

	[SceneObject("./Band")]
	private StateSelector_V3 bandSelector;

	[SceneObject("./SynergyIcon")]
	private StateSelector_V3 synergyIconSelector;

	/// <summary>
	/// The view type starts as Hand and is switched by Set, so it reports the mode of the last Set
	/// call.
	/// </summary>
	private CardViewType viewType = CardViewType.Hand;

	private Camera worldCamera;

	private RectTransform rectTransform;

	/// <summary>
	/// Reused every frame by Update to avoid allocating a corner array.
	/// </summary>
	private Vector3[] corners = new Vector3[4];

	private Tweener glowTween;

	public override CardViewType ViewType
	{
		get
		{
			return viewType;
		}
	}

	public override bool IsBackSide
	{
		get
		{
			return base.IsBackSide;
		}
		set
		{
			base.IsBackSide = value;
			// The front-side groups are shown only while the card is not on its back side.
			groups.SetActive(!value);
		}
	}

	protected override void OnInitialize()
	{
		SceneObject("Character", out CharacterImage);
		SceneObject("Character", out CharacterResize);
		SceneObject("BG", out BackgroundImage);
		SceneObject("BG", out BackgroundResize);
		SceneObject("FxRoot", out FxRoot);
		SceneObject("BackSide", out BackSide);
		SceneObject("Shadow", out ShadowImage);
		SceneObject("Glow", out GlowImage);
		Asset<Transform>("Prefabs/UI/Card/CARD_Hand_FX", ref FxPrefab);
	}

	protected override void Awake()
	{
		base.Awake();
		rectTransform = (RectTransform)base.transform;
		Canvas componentInParent = base.transform.GetComponentInParent<Canvas>();
		if ((bool)componentInParent)
		{
			// This camera is cached once in Awake from the nearest parent canvas, so reparenting
			// the card later does not update it.
			worldCamera = componentInParent.worldCamera;
		}
	}

	[UnityHandler]
	private void Update()
	{
		if ((bool)worldCamera)
		{
			// Same facing test as the auto-flip chore: the cross product of the up edge and the
			// diagonal is the face normal, and a positive dot with the camera's forward means the
			// face points away.
			rectTransform.GetWorldCorners(corners);
			Vector3 lhs = corners[1] - corners[0];
			Vector3 rhs = corners[2] - corners[0];
			Vector3 cross = Vector3.Cross(lhs, rhs);
			if (Vector3.Dot(worldCamera.transform.forward, cross) > 0f)
			{
				// The setter is skipped when the state is already right, so the groups are not
				// toggled every frame.
				if (IsBackSide)
				{
					return;
				}
				IsBackSide = true;
			}
			else if (IsBackSide)
			{
				IsBackSide = false;
			}
		}
	}

	public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatio = 0)
	{
		viewType = (new IsBlitzMode().Query() ? CardViewType.BlitzHand : CardViewType.Hand);
		base.Set(data, level);
		SetTranslate(characterNameText, data.currentAliasKey, new string[0]);
		descriptionText.SetActive(true);
		// The text component is disabled while its contents are rebuilt and enabled again after
		// both branches.
		descriptionText.enabled = false;
		if (ClientMV.Data.DB.LocalizationDataRepository.Contains(data.textKey))
		{
			// Trigger values for the card's level come from the blitz trigger table in blitz mode
			// and from the normal table otherwise; they fill the description's placeholders.
			List<string> triggerValues = ((viewType != CardViewType.BlitzHand) ? ClientMV.Data.TriggerDataRepository.GetTriggerValueByLevel(base.Data, level) : ClientMV.Data.BlitzTriggerDataRepository.GetBlitzTriggerValueByLevel(base.Data, level));
			SetTranslate(descriptionText, data.textKey, triggerValues.ToArray());
			if (!TriggerDataRepository.IsImplemented(data.name))
			{
				// Cards whose trigger is not implemented get a fixed suffix on their description.
				descriptionText.text += " (미구현)";
			}
			selector.Set("On");
		}
		else
		{
			descriptionText.CheckDefaultFont().text = string.Empty;
			SetTranslate(descriptionText, string.Empty, null);
			selector.Set("Off");
		}
		descriptionText.enabled = true;
		if (viewType == CardViewType.Hand)
		{
			bool isCharacterCard = data.cardType.IsCharacterCard();
			powerText.SetActive(isCharacterCard);
			// Non-character cards hide power and life and clear their text. Character stats are
			// scaled by level, rarity and the AI penalty ratio from the card's base attack and HP.
			powerText.CheckDefaultFont().text = ((!isCharacterCard) ? string.Empty : DuelCalculator.GetCharacterAttackByLevel(data.atk, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio).ToString());
			lifeText.SetActive(isCharacterCard);
			lifeText.CheckDefaultFont().text = ((!isCharacterCard) ? string.Empty : DuelCalculator.GetCharacterHpByLevel(data.hp, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio).ToString());
			// The cost group is shown only for a positive cost, although the cost text is always
			// written.
			costGroup.SetActive(data.cost > 0);
			costText.CheckDefaultFont().text = data.cost.ToString();
		}
		else
		{
			bool isCharacterCard = data.cardType.IsCharacterCard();
			powerText.SetActive(isCharacterCard);
			// Blitz mode uses the slot attack and slot HP values instead of the base stats.
			powerText.CheckDefaultFont().text = ((!isCharacterCard) ? string.Empty : DuelCalculator.GetCharacterAttackByLevel(data.slotAtk, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio).ToString());
			lifeText.SetActive(isCharacterCard);
			lifeText.CheckDefaultFont().text = ((!isCharacterCard) ? string.Empty : DuelCalculator.GetCharacterHpByLevel(data.slotHp, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio).ToString());
			if (isCharacterCard)
			{
				costGroup.SetActive(false);
				// Blitz character cards hide their cost and replace the description set above with
				// a fixed localized text.
				SetTranslate(descriptionText, "Text/_workbench_user01_3/Canvas/CARD_Detail/Groups/InfoGroup/DescriptionText/B2CC4A97", new string[0]);
			}
			else
			{
				costGroup.SetActive(data.cost > 0);
				costText.CheckDefaultFont().text = data.cost.ToString();
			}
		}
		levelText.CheckDefaultFont().text = level.ToString();
		// The rarity state name is built from the rarity order, so order 3 selects "Rarity3".
		raritySelector.Set("Rarity" + data.rarity.Order);
		selector.Set((data.cardType != CardType.EventCard) ? "CharacterCard" : "ActionCard");
		groups.SetActive(true);
		// Set always leaves the card on its front side with its groups visible; Update may flip it
		// again on the next frame.
		IsBackSide = false;
		SetMovieLogo(data);
		SetWarningBand(data);
		SetSynergyIcon(data);
	}

	public override void SetFade(float glowDuration, Ease glowEase, float syncTime = 0f)
	{
		if (glowTween == null)
		{
			// The tween is created only on the first call, so later glowDuration and glowEase
			// values are ignored. It fades to zero and back forever (-1 loops, yoyo).
			glowTween = GlowImage.DOFade(0f, glowDuration).SetEase(glowEase).SetLoops(-1, LoopType.Yoyo);
		}
		// Jumping to syncTime keeps the glow of several cards in phase; true makes the tween play
		// on from that point.
		glowTween.Goto(syncTime, true);
	}

	private void SetMovieLogo(CardData data)
	{
		// The selector's Set reports whether a matching logo state exists; if not, every logo is
		// hidden.
		bool logoShown = selector.Set("ShowLogo_" + data.MovieLogo);
		if (!logoShown)
		{
			selector.Set("HideAllLogos");
		}
	}

	private void SetWarningBand(CardData data)
	{
		// The band state is reset first, so a card that is no longer under construction loses a
		// band left by earlier data.
		bandSelector.Set("HideAllBands");
		if (data.CardTestArenaUnderConstruction)
		{
			bandSelector.Set("ShowBand_UnderConstruction");
		}
	}

	private void SetSynergyIcon(CardData data)
	{
		// The icon is cleared first. Event cards and characters without a synergy team keep the
		// empty state.
		synergyIconSelector.Set("_Empty");
		if (data.cardType == CardType.EventCard)
		{
			return;
		}
		SynergyData synergyTeamByCharacter = SynergyDataRepository.GetSynergyTeamByCharacter(data.name);
		if (synergyTeamByCharacter != null)
		{
			synergyIconSelector.Set(synergyTeamByCharacter.Name);
		}
	}
}
