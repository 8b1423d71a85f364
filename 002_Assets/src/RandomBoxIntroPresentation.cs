/*
 * Plays the timed opening before a random box opens. Setup stores the pack data and camera and
 * notes whether any drawn card is Epic or Legendary; StartPresentation then builds the pack image
 * and screen dim, blocks input and schedules callbacks with DOTween. Every scheduled tween goes
 * into tweenKeeper so an interrupted run can kill them. At 2.5 s EndPresentation dispatches
 * OpenRandomBox and destroys the object, and OnDestroy routes through SafeEnd. Setup must come
 * before StartPresentation because Reset creates the tween list.
 */
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using EvtaRel;
using DG.Tweening;
using IxmeZa;
using MoreMountains.NiceVibrations;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static IxmeZa.DOVirtualEx;

public partial class RandomBoxIntroPresentation : MonoBehaviour {
    private bool IsPlaying {
        get;
        set;
    }

    private bool IsSetup {
        get;
        set;
    }

    private bool HasLegendaryCard {
        get;
        set;
    }

    private bool HasEpicCard {
        get;
        set;
    }

    void OnDestroy() {
        // The Destroy from EndPresentation also lands here, but by then IsSetup is false and
        // IsPlaying is already cleared, so nothing more is dispatched. Destroying after Setup but
        // before the start reports an interruption; destroying mid-play kills tweens and lifts the
        // input block.
        SafeEnd(false);
    }

    public void StartPresentation() {
        // Clearing IsSetup moves SafeEnd from its set-up-only branch to its playing branch.
        IsSetup = false;
        IsPlaying = true;

        // Builds the image from the randomBoxCardPackData stored by Setup.
        ResetCardPackImageOnCamera( gameCamera );
        SetScreenDim();

        SoundModule.PlayPlaylistSimple( Playlist.RandomBoxIntro );
        DisableTouch();

        // Hidden now and shown 0.05 s later by the first callback, at the same time as the glow
        // and shake.
        cardPackImage.Hide();
        tweenKeeper.Add( DelayedCallFix( 0.05f, ShowCardPackCallback() ) );
        tweenKeeper.Add( DelayedCallFix( 0.05f, PlayGlowCardPackImageCallback() ) );
        tweenKeeper.Add( DelayedCallFix( 0.05f, PlayShakeCardPackImageCallback() ) );
        tweenKeeper.Add( DelayedCallFix( 1.0f, PlayOpenEffectCallback() ) );

        // Vibration at 1.2 s and aura at 1.3 s are only scheduled when Setup found an Epic or
        // Legendary card. A draw with neither rarity skips both.
        if (HasEpicCard || HasLegendaryCard) {
            tweenKeeper.Add( DelayedCallFix( 1.2f, VibrateDeviceTweenCallback() ) );
            tweenKeeper.Add( DelayedCallFix( 1.3f, PlayAuraEffectTweenCallback() ) );
        }

        tweenKeeper.Add( DelayedCallFix( 1.5f, PlayFrontCurtainEffectTweenCallback() ) );
        // At 2.5 s EndPresentation dispatches OpenRandomBox and destroys this object. The input
        // release at 2.6 s and the image and dim teardown at 2.7 s are scheduled after that point.
        tweenKeeper.Add( DelayedCallFix( 2.5f, PlayRandomBoxTweenCallback() ) );
        tweenKeeper.Add( DelayedCallFix( 2.6f, EnableTouchTweenCallback() ) );
        tweenKeeper.Add( DelayedCallFix( 2.7f, DestroyPresentationTweenCallback() ) );
    }

    public void Setup(List<string> cardNames, RandomBoxCardPackData cardPackData, Camera gameCamera) {
        IsSetup = true;

        // Setup must precede StartPresentation, because this creates the list that
        // StartPresentation fills.
        Reset();
        randomBoxCardPackData = cardPackData;
        this.gameCamera = gameCamera;

        List<CardRarity> cardRarityList = GetCardRarityList( cardNames );
        // Rarity is looked up once per card name. On an empty list Exists returns false, so an
        // empty draw plays no aura or vibration.
        HasLegendaryCard = cardRarityList.Exists( r => r == CardRarity.Legendary );
        HasEpicCard = cardRarityList.Exists( r => r == CardRarity.Epic );
    }

    void Reset() {
        tweenKeeper = new List<Tween>();
    }

    void EndPresentation() {
        SafeEnd( true );
    }

    void SafeEnd(bool success) {
        // There are three outcomes. A failure while only set up reports an interruption. A success
        // while playing reports OpenRandomBox and destroys the object. A failure while playing
        // kills the running tweens, lifts the input block and reports an interruption. Once both
        // flags are false, further calls have no effect.
        if (IsSetup && !success) {
            IsSetup = false;
            new RandomBoxPresentationHelper.PresentationInterrupted().Dispatch();
        } else {
            if (IsPlaying) {
                IsPlaying = false;
                if (success) {
                    new RandomBoxPresentationHelper.OpenRandomBox().Dispatch();
                    Destroy( gameObject );
                } else {
                    foreach (Tween tween in tweenKeeper) {
                        // Only tweens that are still playing are killed.
                        if (tween.IsPlaying()) {
                            tween.Kill();
                        }
                    }
                    // Lifts the block set by DisableTouch, because the 2.6 s callback that
                    // normally lifts it may never run.
                    new ModalModule.DisableInputBlock().Dispatch();
                    new RandomBoxPresentationHelper.PresentationInterrupted().Dispatch();
                }
            }
        }
    }

    void ResetCardPackImageOnCamera(Camera camera) {
        cardPackImage = new ClientMV.UI.Shop.RandomBoxCardPackImage( "BoxImage", randomBoxCardPackData );
        cardPackImage.SetParent( transform );
        cardPackImage.SetSize( randomBoxImageSize );
    }

    void SetScreenDim() {
        // The dim sits one sorting order below the opening presentation, so it is drawn behind the
        // pack.
        screenDimImage = new ScreenDimImage( screenDimGameObjectName, openingPresentationSortingOrder - 1, screenResolution, dimColor );
    }

    void DisableTouch() {
        new ModalModule.EnableInputBlock().Dispatch();
    }

    TweenCallback ShowCardPackCallback() {
        return () => {
            cardPackImage.Show();
        };
    }

    TweenCallback EnableTouchTweenCallback() {
        return () => {
            new ModalModule.DisableInputBlock().Dispatch();
        };
    }

    TweenCallback PlayShakeCardPackImageCallback() {
        return () => {
            PlayShakeCardPackImage();
        };
    }

    void PlayShakeCardPackImage() {
        var shakeMagnitudeFactor = 0.0f;
        DOTween.To( () => shakeMagnitudeFactor, (value) => shakeMagnitudeFactor = value, shakeMagnitude, shakeDuration ).SetEase( Ease.InCubic );

        var vibratoFactor = 50.0f;
        DOTween.To( () => vibratoFactor, (value) => vibratoFactor = value, 100.0f, shakeDuration ).SetEase( Ease.InCubic );
        
        // The setter multiplies each shaken position by shakeMagnitudeFactor. The first tween
        // above ramps that factor from 0 toward shakeMagnitude over shakeDuration with InCubic
        // ease, so the pack barely moves at first and shakes hardest near the end.
        DOTween.Shake( () => cardPackImage.ImageComponent.rectTransform.anchoredPosition, (value) => cardPackImage.ImageComponent.rectTransform.anchoredPosition = value * shakeMagnitudeFactor, shakeDuration, 1.0f, ( int )vibratoFactor, 90.0f, true, false );
    }

    TweenCallback PlayGlowCardPackImageCallback() {
        return () => {
            PlayGlowCardPackEffect();
        };
    }

    void PlayGlowCardPackEffect() {
        var cardImageTransform = cardPackImage.ImageComponent.rectTransform;
        // A pooled glow effect is spawned while the back effect loops under the pack image.
        EffectPrefabPool.Spawn( glowEffectPrefabPath, cardImageTransform );
        EffectTool.PlayLoop( openBackEffectPrefabPath, cardImageTransform );
    }

    TweenCallback PlayOpenEffectCallback() {
        return () => {
            PlayOpenEffect();
        };
    }

    void PlayOpenEffect() {
        EffectPrefabPool.Spawn( openStartEffectPrefabPath, cardPackImage.ImageComponent.rectTransform );
    }

    TweenCallback VibrateDeviceTweenCallback() {
        return () => {
            VibrateDevice();
        };
    }

    void VibrateDevice() {
        VibrationModule.VibrateDevice( CustomAndroidVibration.Default, HapticTypes.Failure, VibrationModule.VibrationConfig.Etc );
    }

    TweenCallback PlayAuraEffectTweenCallback() {
        return () => {
            PlayAuraEffect();
        };
    }

    /// <summary>
    /// Legendary takes precedence, so a draw with both rarities plays only the legendary aura.
    /// </summary>
    void PlayAuraEffect() {

        if (HasLegendaryCard) {
            EffectTool.PlayOnce( legendAuraEffectPrefabPath, cardPackImage.ImageComponent.transform, true );
        } else if (HasEpicCard) {
            EffectTool.PlayOnce( epicAuraEffectPrefabPath, cardPackImage.ImageComponent.transform, true );
        }
    }

    TweenCallback PlayFrontCurtainEffectTweenCallback() {
        return () => {
            EffectTool.PlayOnce( frontCurtainEffectPrefabPath, cardPackImage.ImageComponent.transform, true );
        };
    }

    TweenCallback PlayRandomBoxTweenCallback() {
        return () => {
            EndPresentation();
        };
    }

    TweenCallback DestroyPresentationTweenCallback() {
        return () => {
            // This is the last scheduled step, at 2.7 s. It removes the pack image and the dim
            // that StartPresentation created.
            cardPackImage.DestroySelf();

            screenDimImage.DestroySelf();
        };
    }

    List<CardRarity> GetCardRarityList(List<string> cardNames) {
        List<CardRarity> cardRarityList = new List<CardRarity>();
        foreach (string cardName in cardNames) {
            // A duplicate name adds a repeated entry, which the Exists checks in Setup treat like
            // a single one.
            cardRarityList.Add( CardDataRepository.GetCardData( cardName ).rarity );
        }
        return cardRarityList;
    }
}
