/*
 * Plays a full-screen scene change: on a TransitSceneMessage it snapshots the current screen into
 * a RawImage, loads the next scene through AssetBundleManager, and animates the snapshots with
 * effect data from Transition. Sequential timing plays an in-effect, loads, then plays an
 * out-effect; Cross timing loads first and then runs one combined effect that can re-capture the
 * new scene. The coroutines wait on a private SignalMessage dispatched by effect and load
 * callbacks, and an optional ManualWaitFinish can hold the change after loading. playingData and
 * nextSceneName mark a change in progress and are cleared as it finishes.
 */
using ClientMV.AssetBundle;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ClientMV.CommonTools;
using ClientMV.UI.StateSelector;

namespace ClientMV.Presentation
{
    using IxmeZa;
    using static IxmeZa.InjectionHelper;
    using static MVStateModule;
    
    using Melvezo;

    [Prefab("Prefabs/UI/SceneTransition", "SceneTransition")]
    public class SceneTransition : Module
    {
        #region :Message Class:
        /// <summary>
        /// Request for a scene change. TransitionType defaults to SimpleFade and may be rewritten
        /// by TransitSceneTo; OnLoadComplete runs right after the scene loads and OnTransitComplete
        /// once the effects end.
        /// </summary>
        public class TransitSceneMessage : MessageBase
        {
            public string                NextSceneName;
            public Transition.EffectType TransitionType = Transition.EffectType.SimpleFade;

            public System.Action         OnLoadComplete;
            public System.Action         OnTransitComplete;

            /// <summary>
            /// When true, the change stops after loading until a ManualWaitFinish arrives; a finish
            /// that arrives earlier is remembered.
            /// </summary>
            public bool                  ManualWait;
        }

        /// <summary>
        /// Dispatched at the end of a Sequential or Cross change; the None path does not send it.
        /// </summary>
        public class CompletedTransition : MessageBase
        {
        }

        public class ManualWaitFinish : MessageBase
        {
        }

        /// <summary>
        /// Internal wake-up signal: callbacks dispatch it and the coroutines resume on it through
        /// WaitFor.Message.
        /// </summary>
        private class SignalMessage : MessageBase
        {
        }
        #endregion


        #region :Public Propeties:
        /// <summary>
        /// Reads and writes the input blocker's own active flag, not its active state in the
        /// hierarchy.
        /// </summary>
        public bool EnableInputBlock
        {
            get
            {
                return inputBlock.activeSelf;
            }

            set
            {
                if (value)
                {
                    inputBlock.SetActive(true);
                }
                else
                {
                    inputBlock.SetActive(false);
                }
            }
        }
        #endregion


        #region :Public Methods:
        /// <summary>
        /// True from the moment effect data is picked until the coroutine finishes; the None path
        /// never sets it.
        /// </summary>
        public bool InTransition()
        {
            return playingData != null;
        }

        /// <summary>
        /// 등록되었을 때 호출됩니다.
        /// </summary>
        public override void OnRegistered()
        {
            base.OnRegistered();
        }
        #endregion


        #region :Private Methods: Messeage Handling
        [Handler]
        public void TransitSceneTo(TransitSceneMessage msg)
        {
            // Rejects a request while an effect is playing, or while a different target scene is
            // still pending.
            if (playingData != null || (nextSceneName.IsNullOrEmpty() == false && nextSceneName != msg.NextSceneName))
            {
                Debug.LogWarning("이미 씬 트랜지션 중인데 또 트랜지션을 하려고 하고 있습니다.");
                return;
            }

            // The SceneObject fields are used only after Fill; Clear runs when the chore ends, or
            // right away on the None path.
            injectionHelper.Fill(this);
            // The overlay stays hidden until the coroutine has captured the old screen, and
            // DontDestroyOnLoad keeps it, together with the loading icon parented under it, alive
            // across the load.
            sceneTransition.SetActive(false);
            UnityEngine.Object.DontDestroyOnLoad(sceneTransition);

            Scene activeScene = SceneManager.GetActiveScene();
            prevSceneName = activeScene.name;
            nextSceneName = msg.NextSceneName;
            // A negative build index means the scene is not in the build list, so it is treated as
            // bundle-loaded and its bundle is released after the next scene loads.
            isPrevSceneIsAssetBundle = (activeScene.buildIndex < 0);

            // 로딩 아이콘
            StateSelector_V3 loadingPrefab;
            // The icon prefab is loaded and instantiated once and then reused; if the prefab is
            // missing, no icon is shown for this change.
            if (!(loadingIconStatus))
            {
                loadingPrefab = BundleResources.Load<StateSelector_V3>("Prefabs/UI/LoadingIcon");
                if (loadingPrefab != null)
                {
                    loadingIconStatus = UnityEngine.Object.Instantiate<StateSelector_V3>(loadingPrefab, sceneTransition.transform);
                    loadingIconStatus.SetActive(false);
                }
            }

            // 로비->로비 이동과 같이 배경 색이 살짝 어두운 메인씬에서 다른 메인씬으로 이동하는 경우
            // Trasition 연출이 끝났을 때, 다른 메인씬 배경 이미지가 우측 스크린에 따로 분리된 형태로 보이는 현상이 존재했음
            // 일반적인 장르에서는 이들이 지하1층 - 지하2층 형태로 존재하기 때문에 이펙트의 방향을 꺾어서 해당 현상을 수정
            if (IsShowMainUI(prevSceneName) && IsShowMainUI(nextSceneName))
            {
                // Between two main-UI scenes the overlay renders through the current main camera,
                // and vertical slide effects are turned sideways, with the new type written back
                // into the message.
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Camera.main;

                if (msg.TransitionType == Transition.EffectType.SimpleMoveTop)
                {
                    msg.TransitionType = Transition.EffectType.SimpleMoveLeft;
                }
                if (msg.TransitionType == Transition.EffectType.SimpleMoveBottom)
                {
                    msg.TransitionType = Transition.EffectType.SimpleMoveRight;
                }
            }
            else
            {
                // For any other pair of scenes the overlay is a world-space canvas.
                canvas.renderMode = RenderMode.WorldSpace;
            }

            // Every later icon step is skipped when the prefab could not be loaded.
            bool showLoadingIcon = loadingIconStatus != null;

            // 트랜지션 이펙트가 None이라면 case 분리
            if (msg.TransitionType == Transition.EffectType.None)
            {
                NoneTransit(msg.NextSceneName, msg.OnLoadComplete, msg.OnTransitComplete);
                injectionHelper.Clear(this);
                return;
            }

            // 트랜지션 재생
            Transition.EffectType msgType = msg.TransitionType;
            // Setting playingData here is what makes InTransition true and causes later requests
            // to be rejected.
            playingData = Singleton<Transition>.Single.GetData(msgType);
            Chore transitChore = null;

            // Timing Type에 맞춰 시퀀스 생성
            if (playingData.Timing == Transition.TimingType.Sequential)
            {
                transitChore = Chore.Execute(SquentialTransit(msg.NextSceneName, showLoadingIcon, msg.OnLoadComplete, msg.OnTransitComplete, msg.ManualWait));
            }
            else if (playingData.Timing == Transition.TimingType.Cross)
            {
                transitChore = Chore.Execute(CrossTransit(msg.NextSceneName, showLoadingIcon, msg.OnLoadComplete, msg.OnTransitComplete, msg.ManualWait));
            }

            if (transitChore != null)
            {
                // Clear is deferred until the chore finishes so that the SceneObject fields stay
                // filled while the coroutine runs.
                transitChore.OnFinished = (Chore chore) => { injectionHelper.Clear(this); };
            }
        }
               
        [Handler]
        // 매니얼 웨이트 수행 시 completeMsg 수신 시 동작
        private void Handle(ManualWaitFinish msg)
        {
            // Stored rather than consumed, so a finish signal sent before the coroutine starts
            // waiting is not lost.
            waitCompleteMsgReceived = true;
        }

        #endregion


        #region :Private Methods:
        /// <summary>
        /// Icon timing: the icon appears 0.45 s plus the effect's LoadingIconDelay after the change
        /// starts; once shown, it stays at least 1 s before the load is reported done; Sequential
        /// then waits until 0.2 s have passed since that mark.
        /// </summary>
        const float LOADING_ICON_INITIAL_DELAY_SECONDS = 0.45f;
        const float LOADING_ICON_SHOW_SECONDS = 1f;
        const float LOADING_ICON_HIDE_SECONDS = 0.2f;

        public void LoadNextScene(string sceneName, System.Action<string, bool, float> onCompleted = null)
        {
            // Callbacks run in the order they were added: canvas cameras are rebound to the new
            // scene first, then the caller's callback runs, then the tutorial check.
            System.Action<string, bool, float> chainedCallback = (string sceneName_, bool success, float elapsed) =>
            {
                // 씬 로딩이 되었다면 첫 프레임을 따라가도록 셋팅해준다.  
                UpdateCanvasCamera();
            };

            if (onCompleted != null)
                chainedCallback += onCompleted;

            chainedCallback += (string sceneName_, bool success, float elapsed) => {
                new TutorialModule.CheckCall().Dispatch();
            };


            // 로딩을 마치면 UpdateCanvasCamera를 부르도록 콜백함수를 걸어둔다.
            AssetBundleManager.LoadScene(sceneName, onCompleted: chainedCallback);
        }

        private void ReleaseSceneScreen(RawImage rawImage)
        {
            // Expects the texture left by CameraTool.CaptureSceneScreen to be a RenderTexture;
            // Release frees its contents and the image is left without a texture.
            var image = ((RenderTexture)rawImage.texture);
            image.Release();
            rawImage.texture = null;
        }

        // None 트랜지션 처리부분
        private void NoneTransit(string nextSceneName, System.Action onLoadComplete, System.Action onTransitComplete)
        {
            // No overlay and no capture: the scene loads, and both callbacks run back to back once
            // it is loaded.
            LoadNextScene(nextSceneName, (string sceneName, bool success, float elapsed) =>
            {
                onLoadComplete?.Invoke();
                onTransitComplete?.Invoke();
            });
            // Cleared as soon as the load is requested, without waiting for its callback.
            playingData = null;
            this.nextSceneName = null;
        }

        // 이펙트 전부 완료되고 이후 씬 로딩
        private System.Collections.IEnumerator SquentialTransit(string nextSceneName, bool showLoadingIcon, System.Action onLoadComplete, System.Action onTransitComplete, bool manualWait)
        {
            // 로딩아이콘 애니메이션 시퀀스
            Sequence loadingIconInitialDelay = null;
            // Stays 0 until the icon actually appears; the show and hide timing checks measure
            // from this mark.
            float loadingIconAnimBeginTime = 0f;            

            // 시각요소 초기화
            previousSceneImage.SetActive(isActive: true);
            previousSceneImageAboveNext.SetActive(isActive: false);
            // The screen is captured while the overlay is still inactive, so the snapshot holds
            // only the old scene.
            CameraTool.CaptureSceneScreen(previousSceneImage);
            sceneTransition.SetActive(true);
            backgroundImage.color = playingData.BgImageInitColor;
            previousSceneImage.color = playingData.PrevImageInitColor;
            previousSceneImage.material = playingData.PrevImageMaterial;
            previousSceneImage.gameObject.SetActive(true);
            nextSceneImage.gameObject.SetActive(false);
            

            // 로딩 지연
            if (showLoadingIcon)
            {
                // Fires after 0.45 s plus the effect's own delay; a fast load kills it before the
                // icon ever appears.
                loadingIconInitialDelay = IxmeZa.DOVirtualEx.DelayedCallFix(LOADING_ICON_INITIAL_DELAY_SECONDS + playingData.LoadingIconDelay, 
                    () =>
                    {
                        if (loadingIconStatus != null)
                        {
                            loadingIconStatus.SetActive(isActive: true);
                            loadingIconStatus.Set("Show");
                        }
                        loadingIconAnimBeginTime = Time.realtimeSinceStartup;
                    });
            }

            // 이전 씬 이펙트
            if (playingData.BeginTransitIn != null)
            {
                // The in-effect animates the old snapshot, and the coroutine resumes when its
                // finish callback signals.
                playingData.BeginTransitIn(previousSceneImage,
                    ()=> { new SignalMessage().Dispatch(); });
                yield return WaitFor.Message<SignalMessage>();
            }

            // 씬 로딩
            LoadNextScene(nextSceneName, (string sceneName, bool success, float elapsed) =>
            {
                onLoadComplete?.Invoke();

                // 로딩 지연 후 로딩아이콘을 보였어도 다음 단계를 넘길 수 있도록 함
                if (showLoadingIcon && ((loadingIconInitialDelay == null) || (loadingIconInitialDelay.IsActive() == false) || (loadingIconInitialDelay.IsComplete())))
                {
                    // The icon was already shown. Example: shown at 10.0 s and loaded at 10.3 s,
                    // the signal is held 0.7 s until 11.0 s, which also becomes the new timing
                    // mark.
                    if ((Time.realtimeSinceStartup - loadingIconAnimBeginTime) < LOADING_ICON_SHOW_SECONDS)
                    {
                        IxmeZa.DOVirtualEx.DelayedCallFix(LOADING_ICON_SHOW_SECONDS - (Time.realtimeSinceStartup - loadingIconAnimBeginTime),
                            () =>
                            {
                                loadingIconAnimBeginTime = Time.realtimeSinceStartup;
                                new SignalMessage().Dispatch();
                            });
                        return;
                    }
                }
                
                // The icon had not appeared yet, so its pending delayed show is cancelled before
                // signalling.
                if ((loadingIconInitialDelay != null) && (loadingIconInitialDelay.IsActive()) && (! loadingIconInitialDelay.IsComplete()))
                    loadingIconInitialDelay.Kill();
                new SignalMessage().Dispatch();
            });
            yield return WaitFor.Message<SignalMessage>();

            // 수동 대기 수행 - manualWait bool값이 true일 때만 수행됨
            // manual Wait의 토글식 제어는 미구현, 한 번만 사용하도록 제작됨 
            if (manualWait)
            {
                // Skips the wait if ManualWaitFinish already arrived; the flag is then reset so
                // the next change waits again.
                if(waitCompleteMsgReceived == false)
                    yield return WaitFor.Message<ManualWaitFinish>();

                waitCompleteMsgReceived = false;
            }
            // The old scene's bundle is released only after the load and any manual wait.
            if(isPrevSceneIsAssetBundle)
                AssetBundleManager.UnsettleSceneBundle(prevSceneName);

            // 이전 씬 이미지 떼고, 다음 씬 시각요소 초기화
            previousSceneImage.gameObject.SetActive(
                value: false);

            nextSceneImage.gameObject.SetActive(
                value: true);
            
            nextSceneImage.color = playingData.NextImageInitColor;
            nextSceneImage.material = playingData.NextImageMaterial;

            // 로딩 아이콘 감추기
            if (showLoadingIcon)
                loadingIconStatus.Set("Hide");

            // 다음 씬 이펙트
            if (playingData.BeginTransitOut != null)
            {
                playingData.BeginTransitOut(nextSceneImage,
                    ()=> { new SignalMessage().Dispatch(); });
                yield return WaitFor.Message<SignalMessage>();
            }

            // 완료 콜 - 없어도 호출 됨
            onTransitComplete?.Invoke();

            // 로딩 아이콘이 너무 빨리 사라지는 문제 해결 - 0.2초간 딜레이
            if (showLoadingIcon && (Time.realtimeSinceStartup - loadingIconAnimBeginTime) < LOADING_ICON_HIDE_SECONDS)
            {
                // Continuing the example, if the out-effect ends at 11.05 s the change waits a
                // further 0.15 s before CompletedTransition.
                yield return WaitFor.Seconds(LOADING_ICON_HIDE_SECONDS - (Time.realtimeSinceStartup - loadingIconAnimBeginTime));
            }

            new CompletedTransition().Dispatch();

            // 처리 이후 정리
            playingData = null;
            if (showLoadingIcon) loadingIconStatus.SetActive(isActive: false);
            sceneTransition.SetActive(false);
            // The overlay is hidden before the snapshot's RenderTexture is released.
            ReleaseSceneScreen(previousSceneImage);
            this.nextSceneName = null;
        }
        
        // 이펙트 재생 도중 씬 로딩
        private System.Collections.IEnumerator CrossTransit(string nextSceneName, bool showLoadingIcon, System.Action onLoadComplete, System.Action onTransitComplete, bool manualWait)
        {
            // 이미지 유동적 갱신 람다식
            System.Action perUpdate = null;

            // 이펙트 순서 반전 여부에 따른 이전영상 이미지 선택
            RawImage prevImage;
            // InversePrevNextOrder only chooses which of the two snapshot images carries the old
            // screen; the other one is hidden.
            if (playingData.InversePrevNextOrder == true)
            {
                previousSceneImage.SetActive(isActive: false);
                previousSceneImageAboveNext.SetActive(isActive: true);
                prevImage = previousSceneImageAboveNext;
            }
            else
            {
                previousSceneImage.SetActive(isActive: true);
                previousSceneImageAboveNext.SetActive(isActive: false);
                prevImage = previousSceneImage;
            }

            // 시각요소 초기화
            CameraTool.CaptureSceneScreen(prevImage);
            sceneTransition.SetActive(true);
            backgroundImage.color = playingData.BgImageInitColor;
            prevImage.color = playingData.PrevImageInitColor;
            prevImage.material = playingData.PrevImageMaterial;
            prevImage.gameObject.SetActive(true);            
            nextSceneImage.gameObject.SetActive(false);
            Sequence loadingIconInitialDelay = null;
            float loadingIconAnimBeginTime = 0f;

            if (showLoadingIcon)
            {
                loadingIconInitialDelay = IxmeZa.DOVirtualEx.DelayedCallFix(LOADING_ICON_INITIAL_DELAY_SECONDS + playingData.LoadingIconDelay, 
                    () => 
                    {
                        if (loadingIconStatus != null)
                        {
                            loadingIconStatus.SetActive(isActive: true);
                            loadingIconStatus.Set("Show");
                        }
                        loadingIconAnimBeginTime = Time.realtimeSinceStartup;
                    });
            }

            // 유동 갱신 이미지
            perUpdate = () =>
            {
                // Disabling the overlay canvas during the capture keeps it out of the snapshot of
                // the new scene; this runs once after loading and is also handed to the effect.
                if (playingData.UseNextImageCapture)
                {
                    this.canvas.enabled = false;
                    CameraTool.CaptureSceneScreen(nextSceneImage);
                    this.canvas.enabled = true;
                }
            };

            // 씬 로딩 이전에 대기 1 프레임 수행 -> 전환효과가 해당 프레임부터 적용되도록
            // 월드 스페이스 로딩 아이콘을 위해 뷰포트를 조정할 시간 조금 주기
            // 트랜지션 이펙트 '비동기' 실행
            yield return WaitFor.Update();
            // Unlike the sequential path, no effect runs before or during the load; the old
            // snapshot stays on screen until loading ends.
            LoadNextScene(nextSceneName, (string sceneName, bool success, float elapsed) =>
            {
                // 로드 요청이 완료됐을 때 완료콜을 호출함
                if (onLoadComplete != null)
                    onLoadComplete();

                // 로딩이 실제로 완료되었을 때 델타를 갱신해줌
                perUpdate();

                // 로딩 지연 후 로딩아이콘을 보였어도 다음 단계를 넘길 수 있도록 함
                if (showLoadingIcon && ((loadingIconInitialDelay == null) || (loadingIconInitialDelay.IsActive() == false) || (loadingIconInitialDelay.IsComplete())))
                {
                    // Applies the same minimum icon time as the sequential path.
                    if ((Time.realtimeSinceStartup - loadingIconAnimBeginTime) < LOADING_ICON_SHOW_SECONDS)
                    {
                        IxmeZa.DOVirtualEx.DelayedCallFix(LOADING_ICON_SHOW_SECONDS - (Time.realtimeSinceStartup - loadingIconAnimBeginTime),
                            () =>
                            {
                                loadingIconAnimBeginTime = Time.realtimeSinceStartup;
                                new SignalMessage().Dispatch();
                            });
                        return;
                    }
                }

                if ((loadingIconInitialDelay != null) && (loadingIconInitialDelay.IsActive()) && (!loadingIconInitialDelay.IsComplete()))
                    loadingIconInitialDelay.Kill();
                new SignalMessage().Dispatch();
            });
            yield return WaitFor.Message<SignalMessage>();

            // 수동 대기 수행 - manualWait bool값이 true일 때만 수행됨
            // manual Wait의 토글식 제어는 미구현, 한 번만 사용하도록 제작됨 
            if (manualWait)
            {
                // Uses the same one-shot manual wait as the sequential path.
                if (waitCompleteMsgReceived == false)
                    yield return WaitFor.Message<ManualWaitFinish>();

                waitCompleteMsgReceived = false;
            }
            if (isPrevSceneIsAssetBundle)
                AssetBundleManager.UnsettleSceneBundle(prevSceneName);

            // UI들을 판단해 로딩 아이콘을 숨김
            if (showLoadingIcon)
                loadingIconStatus.Set("Hide");

            // EFOT 옵션 - 이미지 켜줌
            if (playingData.UseNextImageCapture == true)
            {
                nextSceneImage.color = playingData.NextImageInitColor;
                nextSceneImage.material = playingData.NextImageMaterial;
                nextSceneImage.gameObject.SetActive(true);
            }

            // 연출 초기화 (델타, 이펙트가 끝나면 넘기기, 이펙트 실행, 씬 로딩 완료 후 데이터 초기화 - 트랜지션 종료 통지)
            if(playingData.BeginTransit != null)
            {
                // The combined effect receives both images, perUpdate for refreshing the
                // next-scene capture, and the signalling finish callback.
                playingData.BeginTransit(prevImage,
                    this.nextSceneImage,
                    perUpdate,
                    ()=> { new SignalMessage().Dispatch(); },
                    0f);
                yield return WaitFor.Message<SignalMessage>();
            }

            onTransitComplete?.Invoke();

            sceneTransition.SetActive(false);

            // nextSceneImage holds a RenderTexture only when UseNextImageCapture is set, so it is
            // released only then.
            ReleaseSceneScreen(prevImage);
            
            if (playingData.UseNextImageCapture)
                ReleaseSceneScreen(nextSceneImage);

            this.nextSceneName = null;
            playingData = null;
            // Unlike the sequential path, state is cleared before CompletedTransition goes out,
            // and the hide-time wait is not applied.
            new CompletedTransition().Dispatch();
        }

        private void UpdateCanvasCamera()
        {
            // 캔버스는 Overlay 이므로 준비가 안되면 화면에 출력이 안됨 
            // 씬에서 사용할 수 있는 카메라 중, UI 레이어에 붙어 있는 카메라를 캔버스에 붙여줌 
            this.canvas.worldCamera = UnityEngine.Camera.main;
            // Camera.main is the fallback; every enabled camera on the UI layer overwrites it in
            // turn, so the last one listed wins.
            var cameras = UnityEngine.Camera.allCameras;
            foreach (var camera in cameras)
            {
                if (camera.gameObject.layer == LayerMask.NameToLayer("UI"))
                {
                    canvas.worldCamera = camera;
                }
            }

            // The modal and main-UI modules rebind their own canvases only when they are
            // registered.
            ClientMV.UI.Modal.ModalModule modalModule = GameSystem.FindModule<ClientMV.UI.Modal.ModalModule>();
            if (modalModule != null)
                modalModule.UpdateCanvasCamera();

            MainUIModule mainUIModule = GameSystem.FindModule<MainUIModule>();
            if(mainUIModule != null)
                mainUIModule.UpdateCanvasCamera();
        }
        #endregion


        #region :Private Properties:
        /// <summary>
        /// Both fields point at the overlay root: one holds the GameObject, the other its Canvas.
        /// </summary>
        [SceneObject("SceneTransition")]    private GameObject      sceneTransition;
        [SceneObject("SceneTransition")]    private Canvas          canvas;

        [SceneObject("SceneTransition/Background")]                             private RawImage backgroundImage;
        [SceneObject("SceneTransition/Background/PreviousSceneImage")]          private RawImage previousSceneImage;
        [SceneObject("SceneTransition/Background/NextSceneImage")]              private RawImage nextSceneImage;
        /// <summary>
        /// Alternative old-scene image, used by Cross effects that set InversePrevNextOrder.
        /// </summary>
        [SceneObject("SceneTransition/Background/PreviousSceneImageOnNext")]    private RawImage previousSceneImageAboveNext;

        [SceneObject("SceneTransition/InputBlock")] private GameObject inputBlock;

        /// <summary>
        /// Created on first use under the overlay and kept for later changes.
        /// </summary>
        private StateSelector_V3    loadingIconStatus;
        private Transition.EffectData playingData;
        private string              prevSceneName;
        private string              nextSceneName;
        /// <summary>
        /// Set for each change from the build index; when true, the old scene's bundle is released
        /// after the load.
        /// </summary>
        private bool isPrevSceneIsAssetBundle;
        // 매니얼 웨이트에서 쓰이는 임시 변수
        private bool waitCompleteMsgReceived = false;

        private IxmeZa.InjectionHelper injectionHelper = new IxmeZa.InjectionHelper();
        #endregion
    }
}
