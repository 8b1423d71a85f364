/*
 * Drives a two-stage leader-acquisition cutscene: the constructor instantiates the start and end
 * prefabs under the scene's Root object and sets each up, then StartPresentation switches to the
 * start camera and plays the first stage. The stages report back only through dispatched messages.
 * ChangeToEndSequence moves to the end camera and stage, PresentationCompleted returns to the game
 * camera, and PresentationInterrupted ends early. SafeEnd is guarded by IsPlaying, so it
 * unregisters this object and dispatches PresentationEnd carrying mustComplete at most once per
 * play, and onComplete runs only on the completed path.
 */
using UnityEngine;

using ClientMV.CommonTools;
using ClientMV.Presentation;

using Melvezo;

using IxmeZa;

namespace ClientMV.Presentation
{
    //< Message this scene handle;
    public class LeaderGetPresentationHelper
    {
        /// <summary>
        /// PresentationCompleted is dispatched by the end stage when it is closed by a tap, the
        /// select button or its delayed auto-close. PresentationInterrupted comes from either stage
        /// when it is destroyed early, and ChangeToEndSequence comes from the start stage when its
        /// timeline reaches its end action.
        /// </summary>
        public class PresentationCompleted : MessageBase { }
        public class PresentationInterrupted : MessageBase { }
        public class ChangeToEndSequence : MessageBase { }
        public enum CameraState
        {
            GameCamera,
            StartCamera,
            EndCamera,
        }
        /// <summary>
        /// Each case of the handler below switches off the other two views before enabling the
        /// chosen one, so only one camera is live at a time.
        /// </summary>
        public class ChangeCamera : MessageBase
        {
            public CameraState CameraState;
        }

        //< Global instance member;
        private Camera gameCamera;
        private LeaderGetStartPresentation startPresentation;
        private LeaderGetEndPresentation endPresentation;
        /// <summary>
        /// onComplete runs only after a completed presentation, while mustComplete is handed on
        /// inside PresentationEnd from SafeEnd on both the completed and interrupted paths.
        /// </summary>
        private System.Action onComplete;
        private System.Action mustComplete;

        //< View prefabs
        private readonly string startPrefabPath = "Prefabs/Cutscene/LeaderGet/LeadergetRoot_ver3";
        private readonly string endPrefabPath = "Prefabs/Cutscene/LeaderGet/leaderget_AllOutRoot";

        public bool IsPlaying { get; private set; }

        public LeaderGetPresentationHelper(string leaderName, System.Action onComplete, System.Action mustComplete, bool autoPlay = true)
        {
            // Paired with UnregisterObject in SafeEnd; the [Handler] methods below are how the
            // stages' dispatched messages reach this object.
            GameSystem.RegisterObject(this);

            gameCamera = Camera.main; //< update main camera.
            this.onComplete = onComplete;
            this.mustComplete = mustComplete;

            GameObject rootObj = GameObjectEx.Find("Root");

            // 스타트 연출 종속성 생성
            {

                // Both prefabs are instantiated up front so the end stage's leader data, sprite
                // and effect pools are ready before the start stage finishes; each component hides
                // its own object in Awake until its camera is switched on.
                GameObject bundlePrefab = BundleResources.Load<GameObject>(startPrefabPath);
                GameObject startGroup = GameObject.Instantiate<GameObject>(bundlePrefab, rootObj.transform);
                startPresentation = startGroup.GetOrAddComponent<LeaderGetStartPresentation>();
                startPresentation.Setup();
            }

            // 종료 연출 종속성 생성.
            {
                GameObject bundlePrefab = BundleResources.Load<GameObject>(endPrefabPath);
                GameObject endGroup = GameObject.Instantiate<GameObject>(bundlePrefab, rootObj.transform);
                endPresentation = endGroup.GetOrAddComponent<LeaderGetEndPresentation>();
                endPresentation.Setup(leaderName);
            }

            // With autoPlay false the caller must call StartPresentation itself; until then
            // IsPlaying stays false and SafeEnd does nothing.
            if (autoPlay == true)
            {
                StartPresentation();
            }
        }

        public void StartPresentation()
        {
            IsPlaying = true;
            new ChangeCamera() { CameraState = CameraState.StartCamera }.Dispatch();

            startPresentation.StartPresentation();
        }

        [Handler]
        private void OnHandle(PresentationCompleted msg)
        {
            new ChangeCamera() { CameraState = CameraState.GameCamera }.Dispatch(); //< Change to main camera of game
            // SafeEnd runs before the playlist change and onComplete, so PresentationEnd is
            // dispatched first.
            SafeEnd();

            // 메뉴 플레이리스트가 재생되어야함.
            ClientMV.Sound.SoundModule.ReturnToMenuPlaylist(true);
            this.onComplete?.Invoke();
        }

        [Handler]
        private void OnHandle(ChangeToEndSequence msg)
        {
            new ChangeCamera() { CameraState = CameraState.EndCamera }.Dispatch(); //< Change to end presentation camera
            endPresentation.StartPresentation();
        }

        [Handler]
        private void OnHandle(ChangeCamera msg)
        {
            switch(msg.CameraState)
            {
                case CameraState.GameCamera:
                    this.startPresentation.SetCamera(false);
                    this.endPresentation.SetCamera(false);
                    this.gameCamera.gameObject.SetActive(true);
                    break;
                case CameraState.StartCamera:
                    this.gameCamera.gameObject.SetActive(false);
                    this.endPresentation.SetCamera(false);
                    this.startPresentation.SetCamera(true);
                    break;
                case CameraState.EndCamera:
                    this.gameCamera.gameObject.SetActive(false);
                    this.startPresentation.SetCamera(false);
                    this.endPresentation.SetCamera(true);
                    break;
            }
        }

        [Handler]
        private void OnHandle(PresentationInterrupted msg)
        {
            SafeEnd();
        }

        private void SafeEnd()
        {
            if (IsPlaying == true)
            {
                IsPlaying = false;
                GameSystem.UnregisterObject(this);

                new PresentationEnd()
                {
                    MustComplete = this.mustComplete
                }.Dispatch();
            }
        }
    }
}
