/*
 * Runs the interactive random box opening. Awake registers the object, prepares effect pools,
 * caches the camera and components, hooks up Open All and hides itself. Setup counts card names
 * and picks presentation type A for exactly five cards or type B otherwise; StartPresentation
 * flashes the overlay, switches to the presentation camera and starts the controller. The FSM
 * handlers below move between Default, Pushed and Drag and forward input to the controller. The
 * controller's OnComplete, the exit button and skip all reach EndPresentation, which restores the
 * menu, camera and canvas modes.
 */
using ClientMV.CommonTools;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.MainMenu;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using static MVUIInputModule;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Melvezo.ColorExtMethod;
using static Melvezo.ComponentExtMethod;

public partial class RandomBoxMainPresentation : MonoBehaviour {
    public bool IsPlaying {
        get;
        private set;
    }

    void Awake() {
        // Paired with UnregisterObject in OnDestroy.
        GameSystem.RegisterObject( this );
        Init();
    }

    void OnDestroy() {
        GameSystem.UnregisterObject( this );
        // Destroying after Setup but before the start, or during play, reports an interruption
        // through SafeEnd.
        SafeEnd( false );
    }

    public void StartPresentation() {
        isSetup = false;
        IsPlaying = true;

        // The overlay starts fully white and fades to clear over 0.2 s, so the presentation
        // appears behind a white flash.
        SetOverlayImageColor( Color.white );
        FadeOverlayImage( 1.0f, 0.0f, 0.2f );
        modalModule.ChangeCanvasMode( RenderMode.ScreenSpaceOverlay );

        // InterBlack becomes fully transparent and keeps its RGB.
        boxComponent.InterBlack.color = boxComponent.InterBlack.color.OverrideAlpha( 0.0f );
        ParticleSystem lensFlareParticle = GetLensFlareInParticle();
        // The flare object is kept so EndPresentation can destroy it if it is still active.
        lensFlare = lensFlareParticle.gameObject;

        // Init left the object inactive, so it must be activated before the camera swap and
        // particle playback.
        gameObject.SetActive( true );
        ChangeCamera( true );

        // Simulate(0) resets the flare to its start before Play.
        lensFlareParticle.Simulate( 0.0f );
        lensFlareParticle.Play();
        controller.PlayAppear();

    }

    public void Setup(List<string> cardNames, RandomBoxCardPackData cardPackData) {
        isSetup = true;

        Reset();

        // Counts copies of each name. For example, A, A, B gives A: 2 and B: 1.
        CardCounts = new Dictionary<string, int>();
        foreach (string cardName in cardNames) {
            if (CardCounts.ContainsKey( cardName )) {
                ++CardCounts[cardName];
            } else {
                CardCounts.Add( cardName, 1 );
            }
        }

        // Exactly five cards select type A. Any other count, such as one or ten, selects type B.
        if (cardNames.Count == 5) {
            controller = new RandomBoxPresentationTypeA( boxComponent, boxData );
        } else {
            controller = new RandomBoxPresentationTypeB( boxComponent, boxData );
        }

        controller.Initialize( cardNames );
        // The controller's completion comes back through EndPresentation.
        controller.OnComplete = EndPresentation;
    }

    void Init() {
        PreparePrefabPools();

        gameCamera = CameraEx.main;
        // Both components are expected on this same GameObject.
        boxComponent = gameObject.GetComponent<RandomBoxComponent>();
        boxData = gameObject.GetComponent<RandomBoxPresentationData>();

        boxComponent.OpenAllButton.onClick.AddListener( SkipPresentation );

        randomBoxEventFSM.Setup(this, RandomBoxEventState.Default);
        SetUIActive( false );
        // Stays hidden until StartPresentation activates it.
        gameObject.SetActive( false );
    }

    void Reset() {
        randomBoxEventFSM.Setup(this, RandomBoxEventState.Default);
        // Saves the current main menu state so EndPresentation can restore it, then hides the
        // menu.
        mainMenuState = mainUi.GetMainMenuState();
        mainUi.ShowMainMenu( State.Hide, false );

        ResetButtons();
        ResetInitialPosition();
    }

    void EndPresentation() {
        // IsPlaying is read before SafeEnd clears it. That way the teardown below runs only for
        // the first end of a run that was playing; for example, the exit button pressed after a
        // skip finds it false.
        bool lastPlaying = IsPlaying;
        SafeEnd( true );
        if (lastPlaying) {
            mainUi.ShowMainMenu( mainMenuState, false );

            // Cleared and dropped so that the next Setup builds a fresh controller.
            if (controller != null) {
                controller.Clear();
                controller = null;
            }

            if (lensFlare != null && lensFlare.activeInHierarchy) {
                EffectTool.Destroy( lensFlare );
            }

            gameObject.SetActive( false );
            ChangeCamera( false );
            // StartPresentation switched the modal canvas to overlay; both canvases return to
            // ScreenSpaceCamera here.
            boxComponent.MainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            modalModule.ChangeCanvasMode( RenderMode.ScreenSpaceCamera );

            boxComponent.ScreenButtonRaycastTarget.SetActive( false );
        }
    }

    void SafeEnd(bool success) {
        // A failure before StartPresentation reports an interruption. Once playing, both paths
        // clean up the FSM: success reports PresentationCompleted, and failure restores the game
        // camera and reports an interruption. With neither flag set, nothing happens.
        if (isSetup && !success) {
            isSetup = false;
            randomBoxEventFSM.Cleanup();
            new RandomBoxPresentationHelper.PresentationInterrupted().Dispatch();

        } else {
            if (IsPlaying) {
                IsPlaying = false;
                randomBoxEventFSM.Cleanup();
                if (success) {
                    new RandomBoxPresentationHelper.PresentationCompleted().Dispatch();

                } else {
                    ChangeCamera( false );
                    new RandomBoxPresentationHelper.PresentationInterrupted().Dispatch();
                }
            }
        }
    }

    #region FSM State Method

    [FSM]
    [Handler("RandomBoxScreen")]
    void Default(BeginState e) {
        // controller can still be null here, since Init sets up the FSM before any Setup has
        // created one.
        controller?.InitializeMousePosition();
    }

    /// <summary>
    /// Method of default state.<br/>
    /// <b>When</b> Clicked a card.<br/>
    /// </summary>
    [FSM]
    [Handler("RandomBoxScreen")]
    void Default(MVUIDown msg) {
        // Presses are ignored while the controller reports it cannot be clicked, and the state
        // stays at Default.
        bool isClickable = controller.IsClickable();
        if (!isClickable) {
            return;
        }

        controller.OnDown();
        randomBoxEventFSM.SwitchTo( RandomBoxEventState.Pushed );
    }

    /// <summary>
    /// Method of pushed state.<br/>
    /// <b>When</b> clicked on card screen
    /// </summary>
    [FSM]
    [Handler("RandomBoxScreen")]
    void Pushed(MVUIClick msg) {
        // A click and a release both count as a screen click and return to Default.
        controller.OnClickScreen();
        randomBoxEventFSM.SwitchTo( RandomBoxEventState.Default);
    }

    [FSM]
    [Handler("RandomBoxScreen")]
    void Pushed(MVUIUp msg) {
        controller.OnClickScreen();
        randomBoxEventFSM.SwitchTo(RandomBoxEventState.Default);
    }

    /// <summary>
    /// Method of pushed state<br/>
    /// <b>When</b> Drag started on card screen
    /// </summary>
    [FSM]
    [Handler("RandomBoxScreen")]
    void Pushed(MVUIBeginDrag msg) {
        // A drag that starts from Pushed passes its origin to the controller. In Drag, MVUIUp then
        // releases the drag instead of clicking.
        controller.OnDragStart( msg.Origin );
        randomBoxEventFSM.SwitchTo( RandomBoxEventState.Drag );
    }

    /// <summary>
    /// Method of drag state.<br/>
    /// <b>When</b> Drag in progress
    /// </summary>
    [FSM]
    [Handler("RandomBoxScreen")]
    void Drag(MVUIDrag msg) {
        // Stays in Drag and passes each move's origin and delta on.
        controller.OnDrag( msg.Origin, msg.Delta );
    }

    /// <summary>
    /// Method of drag state.<br/>
    /// <b>When</b> Drag released on card screen
    /// </summary>
    [FSM]
    [Handler("RandomBoxScreen")]
    void Drag(MVUIUp msg) {
        controller.OnDragRelease();
        randomBoxEventFSM.SwitchTo( RandomBoxEventState.Default );
    }

    #endregion

    void PreparePrefabPools() {
        // Five item prefabs and five card detail prefabs are pooled, and one of each other effect.
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/Fx_RandomBox_CutIn2", 1 );
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/ItemPrefab", 5 );
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/ItemPrefab_Purple", 1 );
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/ShardMove_5", 1 );
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontLensFlareIn", 1 );
        EffectPrefabPool.PreparePool( "Prefabs/UI/Card/CARD_Detail", 5 );
        EffectPrefabPool.PreparePool( "Prefabs/Cutscene/RandomBox/Fx_RandomBox_Spacemove", 1 );
    }

    void SkipPresentation() {
        SetUIActive( false );
        boxComponent.OpenAllButton.SetActive( false );
        // The controller skips first, then EndPresentation tears everything down.
        controller.OnSkip();
        EndPresentation();
        SoundModule.PlayUISound( UISound.Click, boxComponent.OpenAllButton );
    }

    void SetUIActive(bool active) {
        boxComponent.OpenAllButton.interactable = active;
        boxComponent.ScreenButtonRaycastTarget.SetActive( active );
    }

    void ResetButtons() {
        boxComponent.ExitButton.onClick.RemoveAllListeners();
        // The listener removes itself after it runs, so the exit button fires once per Reset.
        boxComponent.ExitButton.onClick.AddListener( () => {
            EndPresentation();
            SoundModule.PlayUISound( UISound.Click, boxComponent.ExitButton );
            boxComponent.ExitButton.onClick.RemoveAllListeners();
        } );
        // Each run starts with Open All shown and Exit hidden.
        boxComponent.OpenAllButton.SetActive( true );
        boxComponent.ExitButton.SetActive( false );
    }

    void ResetInitialPosition() {
        // Restores the stored start positions and zero rotation, undoing movement from the
        // previous run.
        boxComponent.MainCanvas.transform.localPosition = boxComponent.InitialCanvasPos;
        boxComponent.MainCamera.transform.localPosition = boxComponent.InitialCameraPos;

        boxComponent.MainCanvas.transform.localRotation = Quaternion.identity;
        boxComponent.MainCamera.transform.localRotation = Quaternion.identity;
    }

    void ChangeCamera(bool usePresentationCamera) {
        // The game camera and the presentation camera are always set opposite. The null check
        // allows the call when the box component or its camera is missing.
        gameCamera.gameObject.SetActive( !usePresentationCamera );
        if (boxComponent != null && boxComponent.MainCamera != null) {
            boxComponent.MainCamera.gameObject.SetActive( usePresentationCamera );
        }

    }

    void SetOverlayImageColor(Color color) {
        boxComponent.OverlayImage.color = color;
    }

    Tween FadeOverlayImage(float startAlpha, float targetAlpha, float duration = 0.2f) {
        // Sets the start alpha at once, then fades linearly. For example, (1, 0, 0.2) goes from
        // opaque to clear in 0.2 s.
        boxComponent.OverlayImage.color = boxComponent.OverlayImage.color.OverrideAlpha( startAlpha );
        return boxComponent.OverlayImage.DOFade(targetAlpha, duration).SetEase(Ease.Linear);
    }

    ParticleSystem GetLensFlareInParticle() {
        GameObject particleObject = EffectTool.PlayOnce( "Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontLensFlareIn", boxComponent.MainCamera.transform, true );
        // The flare is placed 100 units in front of the presentation camera at 1% scale.
        particleObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 100.0f );
        particleObject.transform.localScale = Vector3.one * 0.01f;
        return particleObject.GetComponent<ParticleSystem>();
    }
}
