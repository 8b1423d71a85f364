/*
 * Renders a card in its compact battle layout and flips it to its back side when the card turns
 * away from the camera. OnInitialize and the SceneObject fields bind child objects, and Awake
 * caches the canvas camera that Update uses to test facing each frame. Set chooses between the
 * Compact and BlitzCompact modes and fills in the name, stats, cost, level, rarity, card-type
 * state, warning band and synergy icon from CardData. SetFade builds one looping glow tween and
 * moves it to a given time.
 */
using System.Linq;
using Battle;
using ClientMV.UI.StateSelector;
using EvtaRel.Data;
using EvtaRel.Duel;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI;
using ClientMV.Localization;
using ClientMV.Data;
namespace Battle
{
	using static ClientMV.Data.DB;
	public class CardViewCompactLayout : CardViewLayout
	{
		[SceneObject("./NameText")] private Text characterNameText;
		[SceneObject("./PowerText")] private Text powerText;
		[SceneObject("./LifeText")] private Text lifeText;
		[SceneObject("./CostText")] private Text costText;
		[SceneObject("./LevelText")] private Text levelText;

		[SceneObject("./CostInfo")] private Transform costGroup;
		[SceneObject("./InfoGroup")] private StatusSelector selector;
		/// <summary>
		/// Both this field and raritySelector bind "./Groups": this Transform is what gets shown or
		/// hidden, and the selector holds the rarity state.
		/// </summary>
		[SceneObject("./Groups")] private Transform groups;
		[SceneObject("./Groups")] private StatusSelector raritySelector;
		[SceneObject("./Band")] private StateSelector_V3 bandSelector;
		[SceneObject("./SynergyIcon")] private StateSelector_V3 synergyIconSelector;
	
		private Camera worldCamera;
		private RectTransform rectTransform;
		private Tweener glowTween;

		/// <summary>
		/// Stays Compact until Set runs. Set chooses the mode again on every call.
		/// </summary>
		private EvtaRel.Data.CardViewType viewType = EvtaRel.Data.CardViewType.Compact;

		/// <summary>
		/// Reused as the output buffer for GetWorldCorners, so no array is allocated each frame.
		/// </summary>
		private Vector3[] corners = new Vector3[4];

		public override EvtaRel.Data.CardViewType ViewType => viewType;

		protected Text PowerText => powerText;
		protected Text LifeText => lifeText;
		protected Transform CostGroup => costGroup;

		public override bool IsBackSide 
		{ 
			get => base.IsBackSide;
			// The back side hides every front-face group.
			set
			{
				base.IsBackSide = value;
				groups.SetActive(!value);
			}
		}

		protected override void OnInitialize()
		{
			this.SceneObject<Image>("Character", out base.CharacterImage);
			this.SceneObject<ResizableImage>("Character", out base.CharacterResize);
			this.SceneObject<Image>("BG", out base.BackgroundImage);
			this.SceneObject<ResizableImage>("BG", out base.BackgroundResize);
			this.SceneObject<Transform>("FxRoot", out base.FxRoot);
			this.SceneObject<Transform>("BackSide", out base.BackSide);
			this.SceneObject<Image>("Shadow", out base.ShadowImage);
			this.SceneObject<Image>("Glow", out base.GlowImage);
			this.Asset<Transform>("Prefabs/UI/Card/CARD_Compact_FX", ref base.FxPrefab);
		}

		protected override void Awake()
		{
			base.Awake();
			rectTransform = base.transform as RectTransform;
			var targetCanvas = transform.GetComponentInParent<Canvas>();
			if (targetCanvas)
			{
				// If there is no parent canvas or no world camera, worldCamera stays unset and
				// Update never flips the card.
				worldCamera = targetCanvas.worldCamera;
			}
		}

		[UnityHandler]
		void Update()
		{
			if (worldCamera)
			{
				rectTransform.GetWorldCorners(corners);
				Vector3 AB = corners[1] - corners[0];
				Vector3 AC = corners[2] - corners[0];
				// AB runs up the left edge and AC runs along the diagonal. For an unrotated card,
				// AB=(0,1,0) and AC=(1,1,0), which gives a normal of (0,0,-1). A camera looking
				// along +z then gets a dot product of -1, so the front is shown; after a 180° turn
				// about y the dot is +1, so the back is shown.
				Vector3 normal = Vector3.Cross(AB, AC);
				if (Vector3.Dot(worldCamera.transform.forward, normal) > 0)
				{
					// These early returns skip the setter when the state has not changed, so
					// IsBackSide is not reassigned every frame.
					if (IsBackSide) return;
					IsBackSide = true;
				}
				else
				{
					if (!IsBackSide) return;
					IsBackSide = false;
				}
			}
		}

		public override void Set(EvtaRel.Data.CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
		{
			// The mode is settled before the branch below, which reads ViewType.
			viewType = !new IsBlitzMode().Query(null) ? EvtaRel.Data.CardViewType.Compact : EvtaRel.Data.CardViewType.BlitzCompact;
			base.Set(data, level);
			SetTranslate(characterNameText, data.currentAliasKey);
			
			if (ViewType == EvtaRel.Data.CardViewType.Compact)
			{
				bool isCharacter = data.cardType.IsCharacterCard();
				powerText.SetActive(isCharacter);
				// Non-character cards get empty power and life text as well as hidden labels.
				FontManager.CheckDefaultFont(powerText).text = isCharacter == false ? string.Empty :
				DuelCalculator.GetCharacterAttackByLevel(data.atk, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatioAIPenalty).ToString();
				lifeText.SetActive(isCharacter);
				FontManager.CheckDefaultFont(lifeText).text = isCharacter == false ? string.Empty :
				DuelCalculator.GetCharacterHpByLevel(data.hp, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatioAIPenalty).ToString();

				// Cost text is always written, but its group is visible only when cost is above
				// zero.
				costGroup.SetActive(data.cost > 0);
				FontManager.CheckDefaultFont(costText).text = data.cost.ToString();
			}
			else
			{
				bool isCharacter = data.cardType.IsCharacterCard();
				powerText.SetActive(isCharacter);
				// Blitz mode scales slotAtk and slotHp instead of atk and hp.
				FontManager.CheckDefaultFont(powerText).text = isCharacter == false ? string.Empty :
				DuelCalculator.GetCharacterAttackByLevel(data.slotAtk, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatioAIPenalty).ToString();
				lifeText.SetActive(isCharacter);
				FontManager.CheckDefaultFont(lifeText).text = isCharacter == false ? string.Empty :
				DuelCalculator.GetCharacterHpByLevel(data.slotHp, CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatioAIPenalty).ToString();

				if (isCharacter)
				{
					// In Blitz mode, character cards never show cost.
					costGroup.SetActive(false);
				}
				else
				{
					costGroup.SetActive(data.cost > 0);
					FontManager.CheckDefaultFont(costText).text = data.cost.ToString();
				}
			}
			FontManager.CheckDefaultFont(levelText).text = level.ToString();
			// For example, a rarity Order of 3 selects the state "Rarity3".
			raritySelector.Set("Rarity" + data.rarity.Order);

			// Only EventCard maps to "ActionCard"; every other card type uses "CharacterCard".
			selector.Set(data.cardType == EvtaRel.Data.CardType.EventCard ? "ActionCard" : "CharacterCard");
			groups.SetActive(true);
			IsBackSide = false;
			SetWarningBand(data);
			SetSynergyIcon(data);
		}

		public override void SetFade(float glowDuration, Ease glowEase, float syncTime = 0f)
		{
			if (glowTween == null)
			{
				// The tween is built only once, so the duration and ease passed in later calls are
				// ignored. It fades toward 0 and yoyos forever.
				glowTween = GlowImage.DOFade(0f, glowDuration).SetEase(glowEase).SetLoops(-1, LoopType.Yoyo);
			}
			// Seeking to syncTime and playing from there keeps the glow phase in step with other
			// cards given the same time.
			glowTween.Goto(syncTime, true);
		}

		private void SetWarningBand(EvtaRel.Data.CardData data)
        {
			// Bands are reset first so a reused view does not keep the band from an earlier card.
			bandSelector.Set("HideAllBands");
			
			if(data.CardTestArenaUnderConstruction)
            {
				bandSelector.Set("ShowBand_UnderConstruction");
			}
		}

		private void SetSynergyIcon(EvtaRel.Data.CardData data)
        {
			// Resetting to "_Empty" first means event cards, and characters with no team, end up
			// showing no icon.
			synergyIconSelector.Set("_Empty");

			if(data.cardType == EvtaRel.Data.CardType.EventCard)
            {
				return;
            }
			
			// The lookup uses data.name, not the alias key that the name text shows.
			var result = SynergyDataRepository.GetSynergyTeamByCharacter(data.name);
			if(result == null)
            {
				return;
            }
			synergyIconSelector.Set(result.Name);
		}
	}
}
