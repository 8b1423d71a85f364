/*
 * Manages a loading overlay that stays up across scene loads while asset bundles are fetched.
 * Registration binds scene objects, moves the canvas onto the main camera, sets up the
 * download-confirm controller and, in a seasonal window, swaps the splash art. Show and Hide are
 * coroutines that fade a full-screen overlay in, swap the contents and the progress controller
 * behind it, and fade back out. Each waits for a private SignalMessage sent from the fade-in
 * completion callback, so the caller resumes once the swap is done. The show flag turns a repeated
 * Show or Hide into a no-op, and unregistering restores the canvas and destroys the root.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using Melvezo;
using IxmeZa;
using static IxmeZa.InjectionHelper;
using DG.Tweening;

using ClientMV.Localization;

namespace ClientMV
{
    [Prefab("Prefabs/UI/AssetBundleWaiting", "AssetBundleWaiting")]
    internal class AssetBundleWaitingModule : Module
    {
        [SceneObject("AssetBundleWaiting")]
        GameObject root;

        [SceneObject("AssetBundleWaiting")]
        Canvas canvas;

        [SceneObject("AssetBundleWaiting/Overlay")]
        Image overlayImage;

        [SceneObject("AssetBundleWaiting/Contents")]
        GameObject contents;

        [SceneObject("AssetBundleWaiting/VersionText")]
        Text versionText;

        [SceneObject("AssetBundleWaiting/Background")]
        GameObject background;

        private InjectionHelper injection = new InjectionHelper();

        bool show = false;
        
        private RenderMode preservedCanvasRenderMode;
        private int preservedCanvasSortingOrder;

        LoadingProgressController progressController;
        DownloadConfirmWindowController downloadController;

        public AssetBundleWaitingModule()
        {
        }

        public override void OnRegistered()
        {
            // Runs before any of the SceneObject-attributed fields such as canvas and overlayImage
            // are read below, so it must stay first.
            injection.Fill<AssetBundleWaitingModule>(this);

            // Captured before the camera switch below so OnUnregistering can put the canvas back
            // as it was found.
            preservedCanvasRenderMode = canvas.renderMode;
            preservedCanvasSortingOrder = canvas.sortingOrder;

            // Camera Overlay가 없어지면서 EventSystem에 이슈가 생기는 모양입니다
            // AssetBundleWaitingModule이 켜진 상태로 브라우저를 실행 후, 돌아오면 버튼이 전혀 눌리지 않는 버그가 있어
            // Main Camera 를 찾아 Camera Overlay로 전환시키도록합니다.
            if (Camera.main != null)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.worldCamera = Camera.main;
            }

            // The root survives scene loads, so it goes away only through DestroySelf in
            // OnUnregistering.
            GameObject.DontDestroyOnLoad(root);

            overlayImage.gameObject.SetActive(true);
            // The overlay stays active but fully transparent; Show and Hide fade its alpha to 1
            // and back to 0 to hide the content swap.
            overlayImage.color = overlayImage.color.OverrideAlpha(0);

            versionText.CheckDefaultFont().text = "CLIENT VERSION " + Application.version;

            downloadController = new DownloadConfirmWindowController();
            GameSystem.RegisterModule(downloadController);

            ChangeSplashArt();

            // In StartScene this module's background and the start scene's NotchSupport object are
            // both hidden.
            if (SceneManager.GetActiveScene().name == "StartScene")
            {
                background.SetActive(false);
                GameObjectEx.Find("Root/StartSceneCanvas/Contents/NotchSupport").SetActive(false);
            }
        }
        
        public override void OnUnregistering()
        {
            // Restores the values saved in OnRegistered, undoing the camera switch and any
            // SetSortingOrder call.
            canvas.renderMode = preservedCanvasRenderMode;
            canvas.sortingOrder = preservedCanvasSortingOrder;

            // progressController is non-null only between a Show that set it up and the Hide that
            // clears it.
            if(progressController != null)
            {
                GameSystem.UnregisterModule(progressController);
            }

            GameSystem.UnregisterModule(downloadController);
            downloadController = null;
            injection.Clear<AssetBundleWaitingModule>(this);

            Debug.Log("AssetBundleWaiting Destroyed");
            root.DestroySelf();
        }

        public IEnumerator Show(bool skipFade = false)
        {
            // Already shown: returns at once without touching the overlay or sending a signal.
            if (show)
            {
                yield break;
            }

            // 애니메이션을 백그라운드로
            show = true;

            // With skipFade, contents and the progress controller are set up immediately, and no
            // SignalMessage is sent, so nothing waits.
            if (skipFade)
            {
                contents.SetActive(true);
                new ToyModule.RequestGetCountryCode().Request(this);

                progressController = new LoadingProgressController();
                GameSystem.RegisterModule(progressController);
                yield break;
            }

            // Fades to opaque in 0.25 s; the swap happens while the screen is covered, then the
            // overlay fades back out over another 0.25 s.
            overlayImage.DOFade(1f, .25f)
                .OnComplete(() =>
                {
                    contents.SetActive(true);
                    new ToyModule.RequestGetCountryCode().Request(this);

                    progressController = new LoadingProgressController();
                    GameSystem.RegisterModule(progressController);

                    new SignalMessage().Dispatch();

                    overlayImage.DOFade(0, .25f);
                });

            // Resumes when the completion callback dispatches SignalMessage, after about 0.25 s
            // and before the fade-out ends.
            yield return WaitFor.Message<SignalMessage>();
        }

        public IEnumerator Hide(System.Action onComplete)
        {
            if (!show)
            {
                yield break;
            }

            // Cleared before the fade starts, so a second Hide during the fade returns at once.
            show = false;

            overlayImage.DOFade(1f, .25f)
                .OnComplete(() =>
                {
                    GameSystem.UnregisterModule(progressController);
                    progressController = null;

                    contents.SetActive(false);
                    new SignalMessage().Dispatch();

                    overlayImage.DOFade(0, .25f);
                });

            // onComplete runs only after contents are hidden and progressController is
            // unregistered; it never runs when Hide returns early.
            yield return WaitFor.Message<SignalMessage>();

            onComplete?.Invoke();
        }

        public void SetSortingOrder(int sortingOrder)
        {
            // Holds until OnUnregistering restores the saved order.
            this.canvas.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Empty marker message whose only use is letting Show and Hide wait for their fade-in
        /// callbacks.
        /// </summary>
        private class SignalMessage : MessageBase
        {

        }

        /// <summary>
        /// Reply to the country-code request sent from Show; the code is forwarded to the
        /// download-confirm controller in a ShowClassifyLogoGroup message.
        /// </summary>
        [ReplyHandler]
        void OnRequestGetCountryCode(ToyModule.RequestGetCountryCode msg)
        {
            new DownloadConfirmWindowController.ShowClassifyLogoGroup
            {
                CountryCode = msg.CountryCode
            }.Dispatch();
        }

        /// <summary>
        /// Outside the date window nothing changes; inside it, the contents background sprite is
        /// replaced only if the resource loads, otherwise the default stays.
        /// </summary>
        void ChangeSplashArt()
        {
            // 배치 전날 ~ 배치일까지
            if (SeasonalControlModule.VerifyDatesBeforeBundleSettle() == false)
            {
                return;
            }

            // Resource에 넣은건 무조건 Resource Folder에서 호출해야함
            Sprite spLoad = Resources.Load<Sprite>("Seasonal/Images/splash_image");
            if (spLoad != null)
            {
                var img = contents.FindChild("Background/Image");
                img.GetComponent<Image>().sprite = spLoad;
            }
        }
    }
}
