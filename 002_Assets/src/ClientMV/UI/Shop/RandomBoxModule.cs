/*
 * Runs the full-screen random box card reveal as a registered game module. Registration pools the
 * effect prefabs, captures the main camera, spawns the box root, wires the open-all button and
 * hides the box. Initialize counts duplicate cards, picks a presentation controller by card count
 * and hides the main menu. Play fades in from white, shows the box and starts the controller's
 * appear animation, while touch input goes through a three-state FSM to the controller.
 * EndPresentation, reached from the exit button, a skip or a RequestEndPresentation message, fades
 * to black, clears and hides the box, restores menus and canvases, and calls the completion
 * callback.
 */
namespace ClientMV.UI.Shop
{
    using ClientMV.CommonTools;
    using ClientMV.Data;
    using ClientMV.Presentation;
    using ClientMV.Sound;
    using ClientMV.UI.MainMenu;
    using ClientMV.UI.Modal;
    using EvtaRel;
    using Melvezo;
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using IxmeZa;

    public class RandomBoxModule : Module
    {
        /// <summary>
        /// Default waits for a press; Pushed holds a press that can still become a tap or a drag;
        /// Drag forwards movement until release.
        /// </summary>
        private enum RandomBoxEventState
        {
            Default,
            Pushed,
            Drag
        }

        /// <summary>
        /// Assigned by each Initialize and set back to null after the closing fade finishes.
        /// </summary>
        RandomBoxPresentationBase controller = null;

        Camera connectedScenesCamera;
        public GameObject RandomBoxGameObject;
        RandomBoxComponent root;
        RandomBoxPresentationData data;
        FSM<RandomBoxEventState> randomBoxEventFSM = new FSM<RandomBoxEventState>();

        /// <summary>
        /// Set by Initialize and cleared by Play, so each Initialize allows exactly one Play.
        /// </summary>
        bool isInitialized;
        /// <summary>
        /// True when the main menu was already hidden before the reveal, so EndPresentation leaves
        /// it hidden.
        /// </summary>
        bool isSkipMainUIControl;

        public Dictionary<string, int> CardCounts;

        public class RequestEndPresentation : PresentationMessageBase { }

        public RandomBoxModule() {  }

        /// <summary>
        /// Order matters: root and data come from SpawnRandomBoxGameObject, which InitializeUI and
        /// HideRandomBox both need, and the camera must be captured before HideRandomBox re-enables
        /// it.
        /// </summary>
        public override void OnRegistered()
        {
            ResetStateToDefault();
            PrepareRequiredEffectPrefabs();
            ConnectWithCurrentMainCamera();
            SpawnRandomBoxGameObject();
            InitializeUI();
            HideRandomBox();

            isInitialized = false;
        }

        public override void OnUnregistering()
        {
            if (RandomBoxGameObject != null) {
                UnityEngine.Object.Destroy(RandomBoxGameObject);
            }

            randomBoxEventFSM.Cleanup();
        }

        private void ResetStateToDefault() {
            randomBoxEventFSM.Setup(this, RandomBoxEventState.Default);
        }

        private void PrepareRequiredEffectPrefabs() {
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/Fx_RandomBox_CutIn2");
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/ItemPrefab", 5);
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/ItemPrefab_Purple");
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/ShardMove_5");
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontLensFlareIn");
            EffectPrefabPool.PreparePool("Prefabs/UI/Card/CARD_Detail", 5);
            EffectPrefabPool.PreparePool("Prefabs/Cutscene/RandomBox/Fx_RandomBox_Spacemove");
        }

        private void SpawnRandomBoxGameObject() {
            GameObject o = EffectPrefabPool.Spawn("Prefabs/Cutscene/RandomBox/RandomBoxRoot", (string)null);
            o.name = "RandomBoxRoot";
            o.transform.localPosition = new Vector3(300, 0, 0);
            RandomBoxGameObject = o;
            root = o.GetComponent<RandomBoxComponent>();
            data = o.GetComponent<RandomBoxPresentationData>();
        }

        private void ConnectWithCurrentMainCamera() {
            // Camera.main is captured once at registration; the box is shown and hidden by
            // toggling this camera opposite to the box.
            connectedScenesCamera = UnityEngine.Camera.main;
        }

        private void InitializeUI()
        {
            // These listeners are added once per registration and, unlike the exit button's, are
            // never removed.
            root.OpenAllButton.onClick.AddListener(() => SkipPresentation());
            root.OpenAllButton.onClick.AddListener(() => {
                SoundModule.PlayUISound(UISound.Click, root.OpenAllButton);
            });

            randomBoxEventFSM.Setup(this, RandomBoxEventState.Default);

            // The open-all button starts non-interactive and the screen raycast target starts off.
            SetUIActive(false);
        }

        private void HideMainUI() {
            MainUIModule mainUI = GameSystem.FindModule<MainUIModule>();
            isSkipMainUIControl = (mainUI.GetMainMenuState() == MainMenu.State.Hide) ? true : false;
            if (!isSkipMainUIControl) {
                mainUI.ShowMainMenu(MainMenu.State.Hide);
            }
        }

        private void HideRandomBox() {
            root.gameObject.SetActive(false);
            // The box and the scene camera are never active together: hiding the box turns the
            // scene camera back on.
            connectedScenesCamera.SetActive(true);
        }

        private void ShowRandomBox() {
            root.gameObject.SetActive(true);
            connectedScenesCamera.SetActive(false);
        }

        private void InitializeButtons()
        {
            // Clearing first keeps repeated Initialize calls from stacking exit handlers; the
            // handler also removes itself, so a second click cannot end the presentation twice.
            root.ExitButton.onClick.RemoveAllListeners();
            root.ExitButton.onClick.AddListener(() => {
                EndPresentation();
                SoundModule.PlayUISound(UISound.Click, root.ExitButton);
                root.ExitButton.onClick.RemoveAllListeners();
            });

            // Each reveal starts with open-all visible and exit hidden.
            root.OpenAllButton.SetActive(true);
            root.ExitButton.SetActive(false);
        }

        private void ResetInitialPosition()
        {
            root.MainCanvas.transform.localPosition = root.InitialCanvasPos;
            root.MainCamera.transform.localPosition = root.InitialCameraPos;
            root.MainCanvas.transform.localRotation = Quaternion.identity;
            root.MainCamera.transform.localRotation = Quaternion.identity;
            root.MainCanvas.transform.localScale = root.InitialCanvasScale;
        }

        public void Initialize(List<string> cardList, Action onComplete)
        {
            // 카드 중복 확인
            this.CardCounts = new Dictionary<string, int>();

            // Counts are rebuilt on every call; for example, [A, B, A] gives A = 2 and B = 1.
            foreach (var card in cardList)
            {
                if (this.CardCounts.ContainsKey(card))
                    this.CardCounts[card] += 1;
                else
                    this.CardCounts.Add(card, 1);
            }

            // Exactly five cards select presentation type A; any other count, or a null list,
            // selects type B.
            if (cardList != null && cardList.Count == 5)
                controller = new RandomBoxPresentationTypeA(root, data);
            else
                controller = new RandomBoxPresentationTypeB(root, data);

            controller.Initialize(cardList);
            // The callback is stored on the controller and is invoked only when the closing fade
            // completes.
            controller.OnComplete = onComplete;

            HideMainUI();
            InitializeButtons();
            ResetInitialPosition();
            isInitialized = true;
        }

        public void Play()
        {
            // Play without a fresh Initialize logs an error and returns.
            if (isInitialized == false) {
                Debug.LogError("모듈이 초기화되지 않았습니다");
                return;
            }

            // The overlay is set to opaque white and fades out over 0.2 s, so the box appears out
            // of white.
            SetOverlayImageColor(Color.white);
            FadeOverlayImage(1, 0, 0.20f);

            ModalModule modal = GameSystem.FindModule<ModalModule>();
            // The modal canvas is in overlay mode while the box is shown; EndPresentation switches
            // it back to camera mode.
            modal.ChangeCanvasMode(RenderMode.ScreenSpaceOverlay);

            root.InterBlack.color = root.InterBlack.color.OverrideAlpha(0);

            // The lens flare is spawned under the box camera before the box is activated;
            // Simulate(0) and Play then start it from the beginning.
            ParticleSystem p = GetLensFlareInParticle();

            ShowRandomBox();

            p.Simulate(0);
            p.Play();
            controller.PlayAppear();

            isInitialized = false;
        }

        [FSM, Handler("RandomBoxScreen")]
        void Default(BeginState e)
        {
            if (controller != null)
               controller.InitializeMousePosition();
        }

        [FSM, Handler("RandomBoxScreen")]
        void Default(MVUIInputModule.MVUIDown msg)
        {
            // A press the controller rejects leaves the state at Default, so its release and drag
            // are ignored.
            if (controller.IsClickable() == false)
                return;
            
            controller.OnDown();

            randomBoxEventFSM.SwitchTo(RandomBoxEventState.Pushed);
        }

        /// <summary>
        /// A press that ends as a click or a plain release counts as a tap on the screen, and the
        /// state returns to Default.
        /// </summary>
        [FSM, Handler("RandomBoxScreen")]
        void Pushed(MVUIInputModule.MVUIClick msg)
        {
            controller.OnClickScreen();
            randomBoxEventFSM.SwitchTo(RandomBoxEventState.Default);
        }

        [FSM, Handler("RandomBoxScreen")]
        void Pushed(MVUIInputModule.MVUIUp msg)
        {
            controller.OnClickScreen();
            randomBoxEventFSM.SwitchTo(RandomBoxEventState.Default);
        }

        /// <summary>
        /// A press that turns into a drag hands the drag origin to the controller and moves to
        /// Drag.
        /// </summary>
        [FSM, Handler("RandomBoxScreen")]
        void Pushed(MVUIInputModule.MVUIBeginDrag msg)
        {
            controller.OnDragStart(msg.Origin);
            randomBoxEventFSM.SwitchTo(RandomBoxEventState.Drag);
        }

        [FSM, Handler("RandomBoxScreen")]
        void Drag(MVUIInputModule.MVUIDrag msg)
        {
            controller.OnDrag(msg.Origin, msg.Delta);
        }

        /// <summary>
        /// Release during a drag ends the drag without a screen tap.
        /// </summary>
        [FSM, Handler("RandomBoxScreen")]
        void Drag(MVUIInputModule.MVUIUp msg)
        {
            controller.OnDragRelease();
            randomBoxEventFSM.SwitchTo(RandomBoxEventState.Default);
        }

        void SetUIActive(bool active)
        {
            root.OpenAllButton.interactable = active;
            root.ScreenButtonRaycastTarget.SetActive(active);
        }

        /// <summary>
        /// Skipping disables input and the open-all button, lets the controller jump ahead, then
        /// ends the presentation in the same way as the exit button.
        /// </summary>
        void SkipPresentation()
        {
            SetUIActive(false);
            root.OpenAllButton.SetActive(false);

            controller.OnSkip();
            EndPresentation();
        }

        [Handler]
        void OnHandle(RequestEndPresentation msg)
        {
            EndPresentation();
        }

        void EndPresentation()
        {
            // The menu is shown again only if HideMainUI hid it.
            if (!isSkipMainUIControl) {
                var mainUI = GameSystem.FindModule<MainUIModule>();
                mainUI.ShowMainMenu(MainMenu.State.Show);
            }

            SetOverlayImageColor(Color.black);
            Tween fade = FadeOverlayImage(0, 1, 0.20f);
            // Cleanup waits for the 0.2 s fade to black, so the box is hidden behind an opaque
            // overlay; the overlay is then made clear for the next Play.
            fade.OnComplete(() => {
                controller.Clear();

                HideRandomBox();

                // The completion callback runs after the box is hidden and before controller is
                // dropped.
                controller.OnComplete();
                controller = null;

                SetOverlayImageColor(Color.clear);

                SoundModule.ReturnToMenuPlaylist();

                // Both canvases go back to camera mode, undoing the switch to overlay made in
                // Play.
                root.MainCanvas.renderMode = RenderMode.ScreenSpaceCamera;

                ModalModule modal = GameSystem.FindModule<ModalModule>();
                modal.ChangeCanvasMode(RenderMode.ScreenSpaceCamera);
            });

            // Screen input stops at once, without waiting for the fade.
            root.ScreenButtonRaycastTarget.SetActive(false);
        }

        ParticleSystem GetLensFlareInParticle() {
            GameObject o = EffectTool.PlayOnce("Prefabs/Cutscene/RandomBox/Fx_RandomBox_FrontLensFlareIn", root.MainCamera.transform);
            // The flare sits 100 units in front of the box camera at 1% scale.
            o.transform.localPosition = new Vector3(0, 0, 100f);
            o.transform.localScale = Vector3.one * 0.01f;
            ParticleSystem p = o.GetComponent<ParticleSystem>();
            return p;
        }

        Tween FadeOverlayImage(float startAlpha, float targetAlpha, float duration = 0.20f) {
            // The start alpha is applied at once, then DOFade tweens linearly to the target.
            root.OverlayImage.color = root.OverlayImage.color.OverrideAlpha(startAlpha);
            Tweener fade = root.OverlayImage.DOFade(targetAlpha, duration).SetEase(Ease.Linear);
            return fade;
        }

        void SetOverlayImageColor(Color color) {
            root.OverlayImage.color = color;
        }
    }
}
