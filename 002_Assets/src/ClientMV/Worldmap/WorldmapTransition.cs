/*
 * Animates a walk along a world map path given as a string of node names. PlayInternal loads a
 * region prefab whenever the region changes, and otherwise pans the current region to the next
 * location. A region change is shown by capturing the old and new region through the game camera
 * into two full-canvas RawImage render targets, which are then cross-faded with the shared
 * SimpleCrossFade effect. Tween and effect completions resume the coroutine by dispatching a
 * ContinueMessage that it waits for. The callback stored by Play is run and cleared by whichever
 * of PlayInternal's end or Skip comes first.
 */
using Melvezo;
using DG.Tweening;
using IxmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

namespace ClientMV.Worldmap
{
    public partial class WorldmapTransition : MonoBehaviour
    {
        private class ContinueMessage : MessageBase
        {

        }

        RawImage prevRT;
        RawImage nextRT;
        Camera gameCamera;

        /// <summary>
        /// Cleared right after it runs, so a stored callback runs at most once.
        /// </summary>
        Action onCompleteAction = null;
        Chore chore = null;

        void Awake()
        {
            gameObject.GetOrAddComponent<RectTransform>().Stretch();

            // Both render targets take the enclosing Canvas rect size truncated to whole pixels
            // (1920.5x1080 gives 1920x1080), with a 24-bit depth buffer.
            RectTransform container = gameObject.GetComponentInParent<Canvas>().GetComponent<RectTransform>();

            prevRT = CreateRenderTarget("PrevRT", container.rect.size);
            prevRT.SetActive(false);
            
            nextRT = CreateRenderTarget("NextRT", container.rect.size);
            nextRT.SetActive(false);

            // When no main camera exists, a warning is logged and the first entry of
            // Camera.allCameras is used instead.
            gameCamera = CameraEx.main;
            if (gameCamera == null)
            {
                Debug.LogWarning($"Camera.main을 찾을 수 없습니다. '{gameObject.name}' 의 Camera.allCameras[0] 를 차선책으로 사용합니다.");
                gameCamera = Camera.allCameras[0];
            }
        }

        void OnDestroy()
        {
            chore?.Cancel();
            if (prevRT.texture is RenderTexture prev)
                prev.Release();
            if (nextRT.texture is RenderTexture next)
                next.Release();
        }

        RawImage CreateRenderTarget(string name_, Vector2 size)
        {
            GameObject rt = new GameObject(name_);
            RectTransform rect = rt.AddComponent<RectTransform>();
            rect.SetParent(transform);
            rect.Stretch();
            RawImage image = rt.AddComponent<RawImage>();
            image.texture = new RenderTexture((int)size.x, (int)size.y, 24);
            return image;
        }

        /// <summary>
        /// An empty or separator-only string completes at once without storing the callback;
        /// otherwise the callback is kept and the walk runs as a Chore.
        /// </summary>
        public void Play(string pathString, Action onCompleteAction_ = null)
        {
            List<CampaignStageGroupData.Node> path = ParsePathString(pathString);
            if (path == null || path.Count == 0)
            {
                onCompleteAction_?.Invoke();
                return;
            }
            onCompleteAction = onCompleteAction_;
            chore = Chore.Execute(PlayInternal(path));
        }

        List<CampaignStageGroupData.Node> ParsePathString(string pathString)
        {
            List<CampaignStageGroupData.Node> results = new List<CampaignStageGroupData.Node>();
            // Splits on every comma and every space character and drops empty entries, so "A, B,C"
            // gives A, B and C.
            string[] names = pathString.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string name in names)
            {
                CampaignStageGroupData.Node node = new CampaignStageGroupData.Node(name);
                results.Add(node);
            }
            return results;
        }

        public void Skip()
        {
            // Skip does not hide the render targets or destroy the region instance; it only stops
            // the walk and runs the callback.
            chore?.Cancel();

            if (onCompleteAction != null)
            {
                onCompleteAction.Invoke();
                onCompleteAction = null;
            }
        }

        IEnumerator PlayInternal(List<CampaignStageGroupData.Node> path)
        {
            yield return WaitFor.GameSeconds(TRANSITION_DELAY);

            GameObject current = CreateRegion(path[0].RegionName, path[0].LocationName);
            yield return TransitIn(current);

            for (int i = 1; i < path.Count; ++i)
            {
                CampaignStageGroupData.Node prev = path[i - 1];
                CampaignStageGroupData.Node next = path[i];

                // Loads the next region centred on its location, cross-fades to it, and destroys
                // the old instance only after the fade.
                if (prev.RegionName != next.RegionName)
                {
                    yield return WaitFor.GameSeconds(TRANSITION_DELAY);

                    GameObject newRegion = CreateRegion(next.RegionName, next.LocationName);
                    yield return Transit(current, newRegion);
                    Destroy(current);
                    current = newRegion;
                }
                else
                {
                    Transform targetChild = current.transform.FindChildByName(next.LocationName);
                    // Uses the same negation as CreateRegion, so the tween brings the target
                    // location to the origin; the tween's OnComplete dispatch releases the wait
                    // below.
                    Vector3 targetPos = -targetChild.localPosition;

                    current.transform.DOLocalMove(targetPos, CAMERA_MOVE_DURATION, false).SetEase(Ease.InOutExpo).OnComplete(() =>
                    {
                        GameSystem.Dispatch(continueMessage);
                    });
                    yield return WaitFor.Message<ContinueMessage>();
                }
            }
            yield return WaitFor.GameSeconds(TRANSITION_DELAY);
            yield return TransitOut(current);
            yield return WaitFor.GameSeconds(TRANSITION_DELAY);

            if (onCompleteAction != null)
            {
                onCompleteAction.Invoke();
                onCompleteAction = null;
            }
        }

        GameObject CreateRegion(string regionName, string locationName)
        {
            GameObject prefab = BundleResources.Load<GameObject>("Prefabs/DetailWorldmap/" + regionName);
            GameObject instance = Instantiate(prefab, transform);
            
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;

            // The instance is shifted by the negated position of the named child, so a child at
            // (120, -40) puts the instance at (-120, 40), which brings that location to the
            // origin.
            if (locationName.IsNullOrEmpty())
            {
                instance.transform.localPosition = Vector3.zero;
            }
            else
            {
                Transform targetChild = instance.transform.FindChildByName(locationName);
                instance.transform.localPosition = -targetChild.transform.localPosition;
            }

            return instance;
        }

        IEnumerator Transit(GameObject prev, GameObject next)
        {
            // Each region is captured alone: prev with next hidden, then next with prev hidden.
            // Next stays active after the fade.
            prev.SetActive(true);
            next.SetActive(false);
            CameraTool.CaptureSceneScreen(prevRT, gameCamera);
            prev.SetActive(false);

            next.SetActive(true);
            CameraTool.CaptureSceneScreen(nextRT, gameCamera);

            yield return CrossFade();
        }

        IEnumerator TransitIn(GameObject next)
        {
            // The new region stays hidden during the fade and prevRT is cleared to transparent, so
            // the fade runs from nothing to the captured image; the real region is shown only
            // afterwards.
            next.SetActive(true);
            CameraTool.CaptureSceneScreen(nextRT, gameCamera);
            next.SetActive(false);

            CameraTool.ClearRenderTexture(prevRT, Color.clear);

            yield return CrossFade();

            next.SetActive(true);
        }

        IEnumerator TransitOut(GameObject prev)
        {
            prev.SetActive(true);
            CameraTool.CaptureSceneScreen(prevRT, gameCamera);
            prev.SetActive(false);

            // Mirrors TransitIn: the fade ends on a transparent nextRT, and prev stays hidden
            // afterwards.
            CameraTool.ClearRenderTexture(nextRT, Color.clear);

            yield return CrossFade();
        }

        IEnumerator CrossFade()
        {
            var data = Transition.Single.GetData(Transition.EffectType.SimpleCrossFade);
            prevRT.color = data.PrevImageInitColor;
            prevRT.material = data.PrevImageMaterial;
            nextRT.color = data.NextImageInitColor;
            nextRT.material = data.NextImageMaterial;

            prevRT.SetActive(true);
            // Moving prevRT and then nextRT to the end of the sibling list draws nextRT above
            // prevRT, and both above the region instances.
            prevRT.transform.SetAsLastSibling();
            nextRT.SetActive(true);
            nextRT.transform.SetAsLastSibling();

            // The effect's completion dispatches the message awaited on the next line; both images
            // are then hidden to uncover whichever region is active.
            data.BeginTransit(prevImage: prevRT, nextImage: nextRT, onUpdate: null, onComplete: () => GameSystem.Dispatch(continueMessage));
            yield return WaitFor.Message<ContinueMessage>();

            prevRT.SetActive(false);
            nextRT.SetActive(false);
        }
    }
}
