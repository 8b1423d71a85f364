/*
 * Lays out the leader view of a card: the base card layout, a nested stage layout, and small and
 * large character boxes. Each box's sprite, scale, position and background colour come from
 * per-card offset data. Set runs the base layout, then UpdateCharacterBox, then the stage layout,
 * passing 0 as the penalty ratio to both layouts. GetOffsetData reads the current box transforms
 * and colour back into a new offset record, the reverse of what UpdateCharacterBox applies.
 */
using static ClientMV.Data.DB;
using IxmeZa;
using EvtaRel.Data;
using ClientMV.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardViewEtcLayout : CardViewLayout
{
    protected Image SmallBoxCharacter;
    protected Image LargeBoxCharacter;
    protected Image SmallBoxBackground;
    protected Image LargeBoxBackground;

    protected CardViewLayout StageCharacterLayout;

    private Color backgroundColor;

    public CardViewLayout StageLayout => StageCharacterLayout;
    public RectTransform SmallCharacterRect => SmallBoxCharacter.rectTransform;
    public RectTransform LargeCharacterRect => LargeBoxCharacter.rectTransform;

    public Color BackgroundColor
    {
        get => backgroundColor;
        set
        {
            // Setting the colour pushes it to both box backgrounds, so OnInitialize must already
            // have bound those images.
            backgroundColor = value;
            SmallBoxBackground.color = backgroundColor;
            LargeBoxBackground.color = backgroundColor;
        }
    }

    public override CardViewType ViewType => CardViewType.Leader;

    protected override void OnInitialize()
    {
        SceneObject("Character", out CharacterImage);
        SceneObject("Character", out CharacterResize);
        SceneObject("Background", out BackgroundImage);
        SceneObject("Background", out BackgroundResize);
        SceneObject("FxRoot", out FxRoot);

        SceneObject("CampainStageScrollItem/Button/CharacterMask/CARD_Leader", out StageCharacterLayout);

        Asset("Prefabs/UI/Card/CARD_Leader_FX", ref FxPrefab);

        SceneObject("SmallCharacterBox/Mask/Figure", out SmallBoxCharacter);
        SceneObject("LargeCharacterBox/Mask/Figure", out LargeBoxCharacter);
        SceneObject("SmallCharacterBox/Back", out SmallBoxBackground);
        SceneObject("LargeCharacterBox/Back", out LargeBoxBackground);
    }

    public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
    {
        // The incoming penalty ratio is ignored, and 0 is passed in its place.
        base.Set(data, level, 0);

        // UpdateCharacterBox reads Data, so it runs after base.Set.
        UpdateCharacterBox();

        StageCharacterLayout.Set(data, level, 0);
    }

    private void UpdateCharacterBox()
    {
        var offsetData = DB.CardDataRepository.FindCharacterBoxOffsetData(Data.name);

        // Both boxes load the same sprite, keyed by tempImage when it is present and by the card
        // name otherwise.
        if (!Data.tempImage.IsNullOrEmpty())
        {
            SmallBoxCharacter.sprite = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(Data.tempImage, "character");
            LargeBoxCharacter.sprite = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(Data.tempImage, "character");
        }
        else
        {
            SmallBoxCharacter.sprite = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(Data.name, "character");
            LargeBoxCharacter.sprite = ClientMV.AssetBundle.AssetBundleManager.LoadCardAsset<Sprite>(Data.name, "character");
        }

        // Both images are sized to a shared height first, and the offset scale is then applied on
        // top.
        ImageEx.ResizeImageWithHeight(SmallBoxCharacter, MagicNumbers.OLD_CARDIMAGE_HEIGHT);
        ImageEx.ResizeImageWithHeight(LargeBoxCharacter, MagicNumbers.OLD_CARDIMAGE_HEIGHT);

        SmallCharacterRect.localScale = offsetData.CharacterSmallScale.ToVector3();
        LargeCharacterRect.localScale = offsetData.CharacterLargeScale.ToVector3();

        SmallBoxCharacter.rectTransform.anchoredPosition = offsetData.FigurePositionSmall;
        LargeBoxCharacter.rectTransform.anchoredPosition = offsetData.FigurePositionLarge;

        BackgroundColor = offsetData.BackgroundColor;
    }

    public CharacterBoxOffsetData GetOffsetData()
    {
        // The arguments go large position, small position, colour, then large scale and small
        // scale.
        return new CharacterBoxOffsetData(Data.name, LargeCharacterRect.anchoredPosition,
            SmallCharacterRect.anchoredPosition, BackgroundColor,
            LargeCharacterRect.localScale, SmallCharacterRect.localScale);
    }
}
