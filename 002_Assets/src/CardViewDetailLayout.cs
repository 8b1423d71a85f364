/*
 * Lays out a card's detail face: art, name, description, stats, cost, rarity, movie logo, warning
 * band and synergy icon, plus glow and lightning effects. Set refreshes the flat sprites and then
 * calls BuildDetailCardLayout, which the depth-mesh subclass also calls directly. The build reads
 * slot stats in Blitz mode and regular stats otherwise. Every frame, Update compares the card's
 * facing with the world camera and flips IsBackSide, whose setter hides the content groups. The
 * background material is cached on the first build, so reflection can be turned off by nulling the
 * material and restored later, including on despawn.
 */
using ClientMV;
using static ClientMV.Data.DB;
using ClientMV.Data;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using ClientMV.Sound;
using static ClientMV.UI.Modal.ModalModule;
using ClientMV.Localization;
using ClientMV.CommonTools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using ClientMV.AssetBundle;
using UnityEngine.Rendering;

public class CardViewDetailLayout : CardViewLayout
{
    public class Clicked : MessageBase
    {
        public CardView CardView;
        public CardData CardData;
    }

    public override CardViewType ViewType => CardViewType.Detail;

    public override bool IsBackSide
    {
        get => base.IsBackSide;
        set
        {
            base.IsBackSide = value;

            // Content groups are shown only on the front side.
            groups.SetActive(!value);
        }
    }

    [SceneObject("./NameText")] private Text characterNameText;

    [SceneObject("./DescriptionText")] private Text descriptionText;

    [SceneObject("./PowerText")] private Text powerText;

    [SceneObject("./LifeText")] private Text lifeText;

    [SceneObject("./LevelText")] private Text levelText;

    [SceneObject("./Cost")] private Transform cost;

    [SceneObject("./CostText")] private Text costText;

    [SceneObject("./InfoGroup")] private StatusSelector selector;

    [SceneObject("./Groups")] private Transform groups;

    /// <summary>
    /// Bound to the same object as groups: one handle toggles it and the other selects its rarity
    /// states.
    /// </summary>
    [SceneObject("./Groups")] private StatusSelector raritySelector;

    [SceneObject("./Band")] private StateSelector_V3 bandSelector;
    
    [SceneObject("./SynergyIcon")] private StateSelector_V3 synergyIconSelector;

    /// <summary>
    /// Reused buffer for GetWorldCorners, so no array is allocated each frame.
    /// </summary>
    private Vector3[] corners = new Vector3[4];
    private Camera worldCamera;

    private RectTransform rectTransform;

    private Tweener glowTween;

    private Material lastBgMaterial;

    private RemapImage actionCardRemapImage;

    /// <summary>
    /// Stays (1,1) when the action image has no RemapImage.
    /// </summary>
    private UnityEngine.Vector2 preservedActionCardRemapScale = new UnityEngine.Vector2(1f, 1f);

    public bool IsRelativeCardPopup = false;

    protected override void OnInitialize()
    {
        SceneObject("Character", out CharacterImage);
        SceneObject("Character", out CharacterResize);
        SceneObject("BG", out BackgroundImage);
        SceneObject("BG", out BackgroundResize);
        SceneObject("Action", out ActionImage);
        SceneObject("FxRoot", out FxRoot);
        SceneObject("BackSide", out BackSide);
        SceneObject("Shadow", out ShadowImage);
        SceneObject("Glow", out GlowImage);

        Asset("Prefabs/UI/Card/CARD_Detail_FX", ref FxPrefab);

        // Captured during initialization so that later divisions always start from the inspector
        // value.
        PreserveActionImageRemapScale();
    }

    private void PreserveActionImageRemapScale()
    {
        if (ActionImage != null)
        {
            actionCardRemapImage = ActionImage.GetComponent<RemapImage>();
            if (actionCardRemapImage != null)
            {
                preservedActionCardRemapScale = actionCardRemapImage.Scale;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        rectTransform = (RectTransform)transform;

        var canvas = transform.GetComponentInParent<Canvas>();
        if (canvas)
        {
            // worldCamera stays null when there is no parent Canvas or the canvas has no camera,
            // and Update then does nothing.
            worldCamera = canvas.worldCamera;
        }

        GameSystem.RegisterObject(this);
    }

    protected override void OnDestroy()
    {
        if (GameSystem.IsInitialized)
        {
            GameSystem.UnregisterObject(this);
        }
    }

    [UnityHandler]
    private void Update()
    {
        if (worldCamera)
        {
            // GetWorldCorners fills the corners as bottom-left, top-left, top-right, bottom-right.
            // The cross of the two edges from corner 0 gives the card's normal.
            rectTransform.GetWorldCorners(corners);
            Vector3 horizontal = corners[1] - corners[0];
            Vector3 vertical = corners[2] - corners[0];
            Vector3 crossProduct = Vector3.Cross(horizontal, vertical);

            // A positive dot product means the normal points along the camera's view direction,
            // and that is treated as showing the back.
            if (Vector3.Dot(worldCamera.transform.forward, crossProduct) > 0)
            {
                // Assigning only on a change keeps the setter's SetActive call from running every
                // frame.
                if (!IsBackSide)
                {
                    IsBackSide = true;
                }
            }
            else
            {
                if (IsBackSide)
                {
                    IsBackSide = false;
                }
            }
        }
    }

    [Handler("HitBox", Local = true)]
    private void Handler(MVUIMessage.AssistClick msg)
    {
        // Cards flagged as under construction ignore the click and play no sound.
        if (Data.CardTestArenaUnderConstruction)
        {
            return;
        }

        new OpenAboutCharacter()
        {
            CardName = Data.name,
            IsRelativeCardPopup = IsRelativeCardPopup
        }.Dispatch();

        SoundModule.PlayUISound(UISound.Click);
    }

    public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatio = 0)
    {
        Initialize();

        Data = data;
        Level = level;

        SetFlatCardImage();

        BuildDetailCardLayout(data, level, aIPenaltyAddStatRatio);
    }

    private void SetFlatCardImage()
    {
        UpdateSprites();

        if (actionCardRemapImage != null)
        {
            // Divides the captured scale rather than the current one, so repeated Set calls do not
            // compound. With (1,1) captured and a resolution scale of 2, the result is (0.5,0.5)
            // every time, not (0.25,0.25) on the second call.
            actionCardRemapImage.Scale = preservedActionCardRemapScale / ActionImageResolution.ResolutionScale();
        }
    }

    protected void BuildDetailCardLayout(CardData data, int level, int aIPenaltyAddStatRatio)
    {
        SetTranslate(characterNameText, data.currentAliasKey);

        bool isInBlitz = new CardView.IsBlitzMode().Query();
        
        descriptionText.SetActive(true);
        // The text stays disabled while its content is rebuilt and is enabled again before the
        // stat section.
        descriptionText.enabled = false;
        if (ClientMV.Data.DB.LocalizationDataRepository.Contains(data.textKey))
        {
            // Trigger values depend on the level and come from the Blitz table in Blitz mode. They
            // fill the placeholders of the localized text.
            var triggerValues = isInBlitz ? ClientMV.Data.BlitzTriggerDataRepository.GetBlitzTriggerValueByLevel(Data, level) : ClientMV.Data.TriggerDataRepository.GetTriggerValueByLevel(Data, level);
            SetTranslate(descriptionText, data.textKey, triggerValues.ToArray());
            // A marker is appended when no trigger is implemented for this card name.
            if (ClientMV.Data.DB.TriggerDataRepository.IsImplemented(data.name) == false)
            {
                descriptionText.text += " (미구현)";
            }

            selector.Set("On");
        }
        else
        {
            // With no localization entry, the text is cleared and the info group switches to its
            // Off state.
            FontManager.CheckDefaultFont(descriptionText).text = string.Empty;
            SetTranslate(descriptionText, string.Empty);
            selector.Set("Off");
        }

        descriptionText.enabled = true;

        if (isInBlitz)
        {
            // In Blitz mode, stats come from slotAtk and slotHp, scaled by level, rarity and the
            // penalty ratio. Non-character cards get blank, hidden stats.
            var isCharacterCard = EvtaRel.Data.CardTypeExt.IsCharacterCard(data.cardType);
            powerText.SetActive(isCharacterCard);
            FontManager.CheckDefaultFont(powerText).text = isCharacterCard ? EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(attack: data.slotAtk, enhanceTable: ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable, level: level, rarity: data.rarity, aIPenaltyAddStatRatio: aIPenaltyAddStatRatio).ToString() : string.Empty;
            lifeText.SetActive(isCharacterCard);
            FontManager.CheckDefaultFont(lifeText).text = isCharacterCard ? EvtaRel.Duel.DuelCalculator.GetCharacterHpByLevel(data.slotHp, ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio: aIPenaltyAddStatRatio).ToString() : string.Empty;

            if (isCharacterCard)
            {
                // Character cards in Blitz hide the cost and replace the description with a fixed
                // localized text, overriding the one set above.
                cost.SetActive(false);
                const string assistOverride_text = "Text/_workbench_dev00000_3/Canvas/CARD_Detail/Groups/InfoGroup/DescriptionText/B2CC4A97";
                SetTranslate(descriptionText, assistOverride_text);

            }
            else
            {
                cost.SetActive(data.cost > 0);
                FontManager.CheckDefaultFont(costText).text = data.cost.ToString();
            }
        }
        else
        {
            var isCharacterCard = EvtaRel.Data.CardTypeExt.IsCharacterCard(data.cardType);
            powerText.SetActive(isCharacterCard);
            FontManager.CheckDefaultFont(powerText).text = isCharacterCard ? EvtaRel.Duel.DuelCalculator.GetCharacterAttackByLevel(attack: data.atk, enhanceTable: ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable, level: level, rarity: data.rarity, aIPenaltyAddStatRatio: aIPenaltyAddStatRatio).ToString() : string.Empty;
            lifeText.SetActive(isCharacterCard);
            FontManager.CheckDefaultFont(lifeText).text = isCharacterCard ? EvtaRel.Duel.DuelCalculator.GetCharacterHpByLevel(data.hp, ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable, level, data.rarity, aIPenaltyAddStatRatio: aIPenaltyAddStatRatio).ToString() : string.Empty;
            // Cost shows only when it is positive; a cost of 0 hides it but still writes the text.
            cost.SetActive(data.cost > 0);
            FontManager.CheckDefaultFont(costText).text = data.cost.ToString();
        }

        FontManager.CheckDefaultFont(levelText).text = level.ToString();

        // The state name is built from the rarity order, so order 3 selects Rarity3.
        raritySelector.Set("Rarity" + data.rarity.Order);
        selector.Set(data.cardType == CardType.EventCard ? "ActionCard" : "CharacterCard");


        groups.SetActive(true);
        // Resets to the front side; Update may flip it again on the next frame.
        IsBackSide = false;

        if (GameSystem.IsConfigOn("SetDetailCardEffect"))
        {
            SetEffect();
        }

        // Captured only on the first build, so the material survives being set to null below.
        if (lastBgMaterial == null)
            lastBgMaterial = BackgroundImage.material;

        bool check = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.CardViewDetailReflection)
            .GetValueBool();
        
        // A card with cost 0 never gets the reflection, whatever the graphics config says.
        var reflection = data.cost == 0 ? false : check;
        if (reflection)
        {
            BackgroundImage.material = lastBgMaterial;
            BackgroundImage.GetComponent<ClientMV.Presentation.UICardBGSpecularReflectionSupports>().enabled = true;
        }
        else
        {
            BackgroundImage.material = null;
            BackgroundImage.GetComponent<ClientMV.Presentation.UICardBGSpecularReflectionSupports>().enabled = false;
        }

        SetMovieLogo(data);
        
        SetWarningBand(data);
        
        SetSynergyIcon(data);
    }

    [UnityHandler]
    private void OnDespawn()
    {
        if (lastBgMaterial != null)
        {
            // Restores the cached material and the reflection component, so a reused instance
            // starts in the reflective state.
            BackgroundImage.material = lastBgMaterial;
            BackgroundImage.GetComponent<ClientMV.Presentation.UICardBGSpecularReflectionSupports>().enabled = true;
        }

        while (FxRoot.childCount > 0)
        {
            // Each child is detached before it is destroyed, so childCount drops at once and the
            // loop ends.
            Transform child = FxRoot.GetChild(0);
            child.parent = null;
            child.gameObject.DestroySelf();
        }
    }

    public override void SetFade(float glowDuration, Ease glowEase, float syncTime = 0f)
    {
        // The endless yoyo tween is created only on the first call. Later calls keep its original
        // duration and ease and only seek.
        if (glowTween == null) glowTween = GlowImage.DOFade(0, glowDuration).SetEase(glowEase).SetLoops(-1, LoopType.Yoyo);

        // Seeking to the same syncTime lets several cards pulse in phase.
        glowTween.Goto(syncTime, true);
    }

    public void ChangeParameters(int? hp, int? attack)
    {
        // A null argument leaves that text unchanged.
        if (hp.HasValue)
            FontManager.CheckDefaultFont(lifeText).text = hp.Value.ToString();

        if (attack.HasValue)
            FontManager.CheckDefaultFont(powerText).text = attack.Value.ToString();
    }

    public void HideCardText()
    {
        descriptionText.enabled = false;
        powerText.SetActive(false);
        lifeText.SetActive(false);
        levelText.SetActive(false);
        cost.SetActive(false);
    }

    public void SetEffect()
    {
        DirectorTool.PlayLoop("Prefabs/FX/Fx_UI_DetailCard_Glow", transform, (obj) => { obj.transform.SetAsFirstSibling(); });

        var backHelper = DirectorTool.PlayLoop("Prefabs/FX/Fx_UI_DetailCard_Lightning_Back", groups.transform, (obj) =>
        {
            // Each lightning layer is inserted right after BackGroup or CharacterGroup, which
            // places it between those layers in draw order.
            var siblingIndex = groups.FindChildByName("BackGroup").GetSiblingIndex();
            obj.transform.SetSiblingIndex(siblingIndex + 1);
        });

        // When a lightning run completes, it is reset and played again after 5 seconds, so it
        // repeats in cycles.
        backHelper.SetOnComplete(() =>
        {
            backHelper.Reset();
            DOVirtualEx.DelayedCallFix(5f, backHelper.Play);
        });


        var frontHelper = DirectorTool.PlayLoop("Prefabs/FX/Fx_UI_DetailCard_Lightning_Front", groups.transform, (obj) =>
        {
            var siblingIndex = groups.FindChildByName("CharacterGroup").GetSiblingIndex();
            obj.transform.SetSiblingIndex(siblingIndex + 1);
        });

        frontHelper.SetOnComplete(() =>
        {
            frontHelper.Reset();
            DOVirtualEx.DelayedCallFix(5f, frontHelper.Play);
        });
    }

    [Button("Set Effect", ButtonSizes.Medium)]
    private void SetEffectDebug()
    {
        SetEffect();
    }
    
    private void SetMovieLogo(CardData data)
    {
        // Set returns false when no state matches the logo value, and all logos are then hidden.
        bool showLogo = selector.Set($"ShowLogo_{data.MovieLogo}");
        if (!showLogo)
        {
            selector.Set("HideAllLogos");
        }
    }

    private void SetWarningBand(CardData data)
    {
        // Bands are cleared first so a reused view does not keep the previous card's band.
        bandSelector.Set("HideAllBands");

        if (data.CardTestArenaUnderConstruction)
        {
            bandSelector.Set("ShowBand_UnderConstruction");
        }
    }
    
    public void HideWarningBand()
    {
        bandSelector.Set("HideBand_UnderConstruction");
        bandSelector.Set("HideAllBands");
    }
    
    private void SetSynergyIcon(CardData data)
    {
        // The icon is reset to empty first. Event cards and characters without a synergy team keep
        // it empty.
        synergyIconSelector.Set("_Empty");
        if (data.cardType == CardType.EventCard)
        {
            return;
        }
        
        var synergyData = DB.SynergyDataRepository.GetSynergyTeamByCharacter(data.name);
        if (synergyData == null)
        {
            return;
        }
        
        synergyIconSelector.Set(synergyData.Name);
    }
}
