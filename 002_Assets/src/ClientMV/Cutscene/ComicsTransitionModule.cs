/*
 * Runs page-to-page transitions in a comics book by rendering the outgoing and incoming pages into
 * two render-texture images through a dedicated camera, then handing those images to effect
 * callbacks looked up by the next page's transition type. Registration sizes the camera and both
 * textures to the book canvas and hides the overlay, and unregistering releases the textures. The
 * touch handlers (begin, tracking, released) let an effect follow a drag before the page changes,
 * and Transit performs the change: instantly, cross (both images animated together) or sequential
 * (old image out, then new image). Effects signal completion through callbacks, so the overlay
 * stays visible until those callbacks are invoked.
 */
using ClientMV.CommonTools;
using ClientMV.Presentation;
using Melvezo;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Cutscene
{
    public class ComicsTransitionModule : Module
    {
        /// <summary>
        /// Root of the transition overlay; it is shown only while an effect is running, and each
        /// completed path deactivates it.
        /// </summary>
        [SceneObject("ComicsCanvas/ComicsBook/Transition")]
        GameObject gameObject = null;

        [SceneObject("ComicsCanvas/ComicsBook/Transition/CaptureCamera")]
        Camera captureCamera = null;

        [SceneObject("ComicsCanvas/ComicsBook/Transition/PrevRT")]
        RawImage prevRT = null;

        [SceneObject("ComicsCanvas/ComicsBook/Transition/NextRT")]
        RawImage nextRT = null;

        public override void OnRegistered()
        {
            RectTransform canvas = GameObjectEx.Find<RectTransform>("Root/ComicsCanvas/ComicsBook");

            // The camera is matched to the canvas, so a canvas of 1080x1920 gives aspect 0.5625
            // and orthographic size 960, which is half the canvas height.
            captureCamera.aspect = canvas.sizeDelta.x / canvas.sizeDelta.y;
            captureCamera.orthographicSize = canvas.sizeDelta.y / 2;

            prevRT.rectTransform.sizeDelta = canvas.sizeDelta;
            // Texture size is the canvas size truncated to whole pixels, with a 24-bit depth
            // buffer.
            prevRT.texture = new RenderTexture((int)canvas.sizeDelta.x, (int)canvas.sizeDelta.y, 24);

            nextRT.rectTransform.sizeDelta = canvas.sizeDelta;
            nextRT.texture = new RenderTexture((int)canvas.sizeDelta.x, (int)canvas.sizeDelta.y, 24);

            gameObject.SetActive(false);
        }

        public override void OnUnregistering()
        {
            // The `as` cast yields null if the texture has been replaced by a non-RenderTexture,
            // so only render textures are released.
            if (prevRT.texture as RenderTexture != null)
                (prevRT.texture as RenderTexture).Release();
            if (nextRT.texture as RenderTexture != null)
                (nextRT.texture as RenderTexture).Release();
        }

        /// <summary>
        /// Takes the current scene into prevRT, then briefly activates the next page to take it
        /// into nextRT, and deactivates it again so the scene is left showing the previous page.
        /// Both images are hidden first so earlier captures are not drawn into the new ones.
        /// </summary>
        void CaptureRTsForTransitionEffect(ComicsPage prevPage, ComicsPage nextPage)
        {
            prevRT.SetActive(false);
            nextRT.SetActive(false);
            CameraTool.CaptureSceneScreen(prevRT, captureCamera);
            nextPage.gameObject.SetActive(true);
            CameraTool.CaptureSceneScreen(nextRT, captureCamera);
            nextPage.gameObject.SetActive(false);
        }

        void ShowTransitionEffectObject()
        {
            gameObject.SetActive(true);
            prevRT.SetActive(true);
            nextRT.SetActive(true);
        }

        void HideTransitionEffectObject()
        {
            gameObject.SetActive(false);
            prevRT.SetActive(false);
            nextRT.SetActive(false);
        }

        public void OnTouchBegin(ComicsPage prevPage, ComicsPage nextPage)
        {
            // Pages with no transition type get no touch-driven effect at all.
            if (nextPage.TransitionType == Presentation.Transition.EffectType.None)
                return;

            Presentation.Transition.EffectData effectData = Presentation.Transition.Single.GetData(nextPage.TransitionType);
            // Capturing and showing the overlay happen only when the effect defines a touch-begin
            // handler.
            if (effectData.OnTouchBegin != null)
            {
                ResetPrevNextRTColorAndMaterial(effectData);
                CaptureRTsForTransitionEffect(prevPage, nextPage);
                ShowTransitionEffectObject();

                Vector2 touchPos = GetTouchPosition();
                effectData.OnTouchBegin(prevRT, nextRT, touchPos);
            }
        }

        /// <summary>
        /// No capture happens here: the effect keeps working on the images captured in
        /// OnTouchBegin, receiving the current touch position on every call. It may invoke the
        /// force-release callback to end the drag.
        /// </summary>
        public void OnTouchTracking(ComicsPage prevPage, ComicsPage nextPage, Action sendForceReleaseTouchSignal)
        {
            if (nextPage.TransitionType == Presentation.Transition.EffectType.None)
                return;

            Presentation.Transition.EffectData effectData = Presentation.Transition.Single.GetData(nextPage.TransitionType);
            if (effectData.OnTouchTracking != null)
            {
                Vector2 touchPos = GetTouchPosition();
                effectData.OnTouchTracking(prevRT, nextRT, touchPos, sendForceReleaseTouchSignal);
            }
        }

        public void OnTouchReleased(ComicsPage prevPage, ComicsPage nextPage, Action<bool> sendAllowedToTransitToNextPageSignal)
        {
            if (nextPage.TransitionType == Presentation.Transition.EffectType.None)
                return;

            Presentation.Transition.EffectData effectData = Presentation.Transition.Single.GetData(nextPage.TransitionType);
            if (effectData.OnTouchReleased != null)
            {
                // When the effect reports false (no page change), the overlay is hidden here; on
                // true it stays up for the following Transit.
                Action<bool> onTouchReleasedComplete = (signal) =>
                {
                    if (signal == false)
                        HideTransitionEffectObject();
                };
                // Delegate combination invokes the caller's handler first and then
                // onTouchReleasedComplete, both with the same bool.
                effectData.OnTouchReleased(prevRT, nextRT, sendAllowedToTransitToNextPageSignal + onTouchReleasedComplete);
            }
            else
            {
                // Without a release handler, moving to the next page is allowed by default.
                sendAllowedToTransitToNextPageSignal(true);
            }
        }

        Vector2 GetTouchPosition()
        {
            // Returns the first touch's screen position, or (0,0) when there are no touches.
            Vector2 touchPos = Vector2.zero;
            if (Input.touchCount > 0)
                touchPos = Input.GetTouch(0).position;
            return touchPos;
        }

        public void Transit(ComicsPage prevPage, ComicsPage nextPage, Action onComplete)
        {
            // The overlay is activated before branching; every branch deactivates it again when it
            // finishes.
            gameObject.SetActive(true);

            if (nextPage.TransitionType == Presentation.Transition.EffectType.None)
            {
                NoneTransit(prevPage, nextPage, onComplete);
            }
            else
            {
                // Images are hidden before the effect paths capture the screen.
                prevRT.SetActive(false);
                nextRT.SetActive(false);

                Presentation.Transition.EffectData effectData = Presentation.Transition.Single.GetData(nextPage.TransitionType);
                ResetPrevNextRTColorAndMaterial(effectData);
                BeginTransitionEffect(effectData, prevPage, nextPage, onComplete);
            }
        }

        void BeginTransitionEffect(Presentation.Transition.EffectData effectData, ComicsPage prevPage, ComicsPage nextPage, Action onComplete)
        {
            // An unknown timing value throws instead of silently skipping the page change.
            switch (effectData.Timing)
            {
                case Presentation.Transition.TimingType.Cross:
                    CrossTransit(effectData, prevPage, nextPage, onComplete);
                    break;
                case Presentation.Transition.TimingType.Sequential:
                    SequentialTransit(effectData, prevPage, nextPage, onComplete);
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Synchronous: the pages are swapped and onComplete runs before this method returns.
        /// </summary>
        void NoneTransit(ComicsPage prevPage, ComicsPage nextPage, Action onComplete)
        {
            prevPage.SetActive(false);
            nextPage.SetActive(true);
        
            gameObject.SetActive(false);
        
            onComplete();
        }
        
        /// <summary>
        /// The delegates are declared in reverse order of execution. beginTransitIn captures the
        /// previous page into prevRT and lets BeginTransitIn animate it, then the pages are swapped
        /// with only nextRT visible, BeginTransitOut animates nextRT, and endTransitOut hides the
        /// overlay and calls onComplete. A missing effect callback makes its step proceed
        /// immediately.
        /// </summary>
        void SequentialTransit(Presentation.Transition.EffectData effectData, ComicsPage prevPage, ComicsPage nextPage, Action onComplete)
        {
            Action endTransitOut = delegate
            {
                gameObject.SetActive(false);
                onComplete();
            };

            Action beginTransitOut = delegate
            {
                prevPage.SetActive(false);
                nextPage.SetActive(true);

                prevRT.SetActive(false);
                nextRT.SetActive(true);

                if (effectData.BeginTransitOut != null)
                {
                    effectData.BeginTransitOut(nextRT, endTransitOut);
                }
                else
                {
                    endTransitOut();
                }
            };

            Action beginChangePage = delegate
            {
                beginTransitOut();
            };

            Action beginTransitIn = delegate
            {
                CameraTool.CaptureSceneScreen(prevRT, captureCamera);
                prevRT.SetActive(true);
            
                if (effectData.BeginTransitIn != null)
                {
                    effectData.BeginTransitIn(prevRT, beginChangePage);
                }
                else
                {
                    beginChangePage();
                }
            };
        
            beginTransitIn();
        }
        
        /// <summary>
        /// Captures the previous page, then activates the next page and captures it, so both pages
        /// stay active until endTransit deactivates the previous one. BeginTransit animates both
        /// images together.
        /// </summary>
        void CrossTransit(Presentation.Transition.EffectData effectData, ComicsPage prevPage, ComicsPage nextPage, Action onComplete)
        {
            Action endTransit = delegate
            {
                prevPage.SetActive(false);
                gameObject.SetActive(false);

                // Undoes the swap done in beginChangePage so the sibling order is restored for the
                // next transition.
                if (effectData.InversePrevNextOrder)
                    SwapPrevNextRTRenderOrder();
                onComplete();
            };

            Action beginChangePage = delegate
            {
                CameraTool.CaptureSceneScreen(prevRT, captureCamera);
            
                nextPage.SetActive(true);
                CameraTool.CaptureSceneScreen(nextRT, captureCamera);

                prevRT.SetActive(true);
                nextRT.SetActive(true);

                // A later sibling draws on top in UI, so swapping puts prevRT above nextRT for
                // effects that need that order.
                if (effectData.InversePrevNextOrder)
                    SwapPrevNextRTRenderOrder();

                if (effectData.BeginTransit != null)
                {
                    effectData.BeginTransit(prevRT, nextRT, null, endTransit, 0f);
                }
                else
                {
                    endTransit();
                }
            };

            beginChangePage();
        }

        void ShaderTransit()
        {

        }

        void SwapPrevNextRTRenderOrder()
        {
            // Exchanges sibling indices: with prevRT at 0 and nextRT at 1, prevRT moves to 1 and
            // nextRT to 0. Calling it twice restores the original order.
            int prevSibilingIndex = prevRT.transform.GetSiblingIndex();
            prevRT.transform.SetSiblingIndex(nextRT.transform.GetSiblingIndex());
            nextRT.transform.SetSiblingIndex(prevSibilingIndex);
        }

        void ResetPrevNextRTColorAndMaterial(Presentation.Transition.EffectData effectData)
        {
            // Applies the effect's initial colours and materials so state left by an earlier
            // effect does not carry over.
            prevRT.color = effectData.PrevImageInitColor;
            prevRT.material = effectData.PrevImageMaterial;
            nextRT.color = effectData.NextImageInitColor;
            nextRT.material = effectData.NextImageMaterial;
        }
    }
}
