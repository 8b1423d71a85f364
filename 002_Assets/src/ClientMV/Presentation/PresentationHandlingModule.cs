/*
 * Handles presentation messages so that only one presentation plays at a time. While
 * isPresentationPlaying is set, each Show message is queued. A PresentationEnd clears the flag and
 * runs its MustComplete; if messages are waiting, it starts a coroutine that waits one update and
 * re-dispatches the next, which re-enters the matching handler. A scene transition empties the
 * queue and runs only each queued message's MustComplete. A lazily created overlay canvas provides
 * the black fades around presentations.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    public class PresentationHandlingModule : Module
    {
        /// <summary>
        /// Holds messages back while a presentation plays, in arrival order.
        /// </summary>
        private Queue<ShowPresentation> presentationQueue = new Queue<ShowPresentation>();
        private GameObject overlayCanvas;

        private readonly string OverlayPrefabPath = "Prefabs/Cutscene/SimpleOverlay";
        private bool isPresentationPlaying;


        [Handler]
        void OnHandle(SceneTransition.TransitSceneMessage msg)
        {
            // Queued presentations are dropped, not played; MustComplete is the only callback they
            // receive.
            while (presentationQueue.Count > 0)
            {
                var presentation = presentationQueue.Dequeue();
                presentation.MustComplete?.Invoke();
            }

            return;
        }


        [Handler]
        void OnHandle(PresentationEnd msg)
        {
            isPresentationPlaying = false;
            Debug.Log("Presentation End");
            msg.MustComplete?.Invoke();

            if (presentationQueue.Count > 0)
            {
                // Deferred through Chore.Execute, so the next presentation starts only after the
                // WaitFor.Update yield.
                Chore.Execute(PlayNextPresentation);
            }
        }

        private IEnumerator PlayNextPresentation()
        {
            yield return WaitFor.Update();
            
            var first = presentationQueue.Dequeue();
            first.Dispatch();
        }

        [Handler]
        void OnHandle(PreparePrefabOnRoot msg)
        {
            // If the prefab fails to load, the message is ignored without logging.
            var prefabResource = BundleResources.Load<GameObject>(msg.PrefabPath);
            if (prefabResource == null)
            {
                return;
            }

            var go = PresentationUtility.GetOrCreateGameObjectOnRoot(prefabResource, msg.Name);

            if (msg.PresentationType != null)
            {
                go.GetOrAddComponent(msg.PresentationType);
            }
            
            // The prepared object is left inactive.
            go.SetActive(false);
        }


        [Handler]
        void OnHandle(ShowLeaderGet msg)
        {
            if (isPresentationPlaying)
            {
                presentationQueue.Enqueue(msg);
                return;
            }
            
            // In the combined callback, msg.OnComplete runs first. The overlay then fades from
            // opaque to clear over 1 s, but only if nothing is queued, so the screen stays black
            // when another presentation follows.
            System.Action onComplete = null;
            
            if (msg.OnComplete != null)
            {
                onComplete += msg.OnComplete;
            }
            
            onComplete += () =>
            {
                if (presentationQueue.Count < 1)
                {
                    SimpleOverlayFade(Color.black, 1, 0, 1.0f);
                }
            };
            
            // No fade-in precedes this presentation, and the helper instance is not stored here.
            new LeaderGetPresentationHelper(msg.LeaderName, onComplete, msg.MustComplete);
            isPresentationPlaying = true;
        }

        [Handler]
        void OnHandle(ShowCardLevelUp msg)
        {
            if (isPresentationPlaying)
            {
                presentationQueue.Enqueue(msg);
                return;
            }

            System.Action onComplete = null;
            
            if (msg.OnComplete != null)
            {
                onComplete += msg.OnComplete;
            }

            onComplete += () =>
            {
                if (presentationQueue.Count < 1)
                {
                    SimpleOverlayFade(Color.black, 1, 0, 0.5f);
                }
            };

            var helper = new CardLevelUpPresentationHelper(msg.CardName, onComplete, msg.MustComplete, msg.BeforeLevel,
                msg.AfterLevel, msg.BeforeUserLevel, msg.BeforeUserValue, msg.RewardExp);

            // The screen fades to black over 0.5 s before the presentation starts; the fade back
            // is in onComplete.
            SimpleOverlayFade(Color.black, 0, 1, 0.5f, () =>
            {
                helper.StartPresentation();
            });
            isPresentationPlaying = true;
        }

        [Handler]
        void OnHandle(ShowCardGet msg)
        {
            if (isPresentationPlaying)
            {
                presentationQueue.Enqueue(msg);
                return;
            }
            
            System.Action onComplete = null;
            
            if (msg.OnComplete != null)
            {
                onComplete += msg.OnComplete;
            }
            
            onComplete += () =>
            {
                if (presentationQueue.Count < 1)
                {
                    SimpleOverlayFade(Color.black, 1, 0, 0.5f);
                }
            };
            
            var helper = new CardGetPresentationHelper(msg.CardName, onComplete, msg.MustComplete);
            // The transition fades in, starts the presentation, then fades back to clear and hides
            // the overlay; onComplete's own fade still runs when the queue is empty.
            SimpleOverlayTransition(Color.black, 0, 1, 0.5f, () => { helper.StartPresentation(); }
            );
            isPresentationPlaying = true;
        }

        [Handler]
        private void OnHandle(ShowRandomBox msg)
        {
            if (isPresentationPlaying)
            {
                presentationQueue.Enqueue(msg);
                return;
            }
            
            // No overlay fades are used, and msg.OnComplete is passed through unchanged.
            new RandomBoxPresentationHelper(msg.CardNames, msg.CardPackData, msg.SkipIntro, msg.OnComplete,
                msg.MustComplete);
            
            isPresentationPlaying = true;
        }

        [Handler]
        private void OnHandle(ShowSimpleFadeOut msg)
        {
            if (isPresentationPlaying)
            {
                presentationQueue.Enqueue(msg);
                return;
            }
            
            // Dispatches its own PresentationEnd, carrying MustComplete, before OnComplete, which
            // releases the queue. With DeactivateOnEnd false, the black overlay stays shown.
            SimpleOverlayFade(Color.black, 0, 1, msg.Duration, () =>
            {
                var presentationEnd = new PresentationEnd();
                presentationEnd.MustComplete = msg.MustComplete;
                presentationEnd.Dispatch();

                msg.OnComplete?.Invoke();
            }, msg.DeactivateOnEnd);
            
            isPresentationPlaying = true;
        }

        /// <summary>
        /// Instantiates the overlay once, puts its canvas in camera space on Camera.main, starts
        /// the OverlayImage at startAlpha and fades it to endAlpha. The callback runs before the
        /// canvas is hidden, or kept shown when deactivateOnEnd is false.
        /// </summary>
        private Tween SimpleOverlayFade(Color color, float startAlpha, float endAlpha, float duration, System.Action onComplete = null, bool deactivateOnEnd = true)
        {
            if (overlayCanvas == null)
            {
                var simpleOverlay = BundleResources.Load<GameObject>(OverlayPrefabPath);
                overlayCanvas = Object.Instantiate(simpleOverlay);
            }

            overlayCanvas.SetActive(true);

            var canvas = overlayCanvas.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Camera.main;
            var overlay =
                (Image) overlayCanvas.FindChildByName(typeof(Image), "OverlayImage");
            overlay.color = color.OverrideAlpha(startAlpha);

            var tween = overlay.DOFade(endAlpha, duration).OnComplete(() =>
            {
                onComplete?.Invoke();
                overlayCanvas.SetActive(!deactivateOnEnd);
            });

            return tween;
        }
        
        /// <summary>
        /// Fades to endAlpha, runs inBetween, then fades back to startAlpha over the same duration
        /// and hides the overlay. Unlike SimpleOverlayFade, it leaves the canvas render mode and
        /// camera unchanged.
        /// </summary>
        private void SimpleOverlayTransition(Color color, float startAlpha, float endAlpha, float duration, System.Action inBetween = null)
        {
            if (overlayCanvas == null)
            {
                var simpleOverlay = BundleResources.Load<GameObject>(OverlayPrefabPath);
                overlayCanvas = Object.Instantiate(simpleOverlay);
            }

            overlayCanvas.SetActive(true);
            
            var overlay =
                (Image) overlayCanvas.FindChildByName(typeof(Image), "OverlayImage");
            overlay.color = color.OverrideAlpha(startAlpha);

            overlay.DOFade(endAlpha, duration).OnComplete(() =>
            {
                inBetween?.Invoke();

                overlay.DOFade(startAlpha, duration).OnComplete(() => { overlayCanvas.SetActive(false); });
            });
        }
    }
}
