/*
 * Dims everything on the parent canvas except a movable rectangular hole, the child named Target,
 * by laying four dim rectangles around it. Initialize must run first: it finds the spot and the
 * dims, wraps AdjustPositions in a chore and hides the object. Focus tweens the spot's local
 * position and scale toward a target, and the chore keeps resizing the dims for as long as the
 * spot's transform keeps changing. Hide shrinks the spot back to the out-of-focus scale and then
 * deactivates. Both lock the cutscene controller under their own tag and free it when their scale
 * tween completes, while Kill or QuickHide end the focus tweens early.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using static ClientMV.Data.DB;
using Melvezo;
using IxmeZa;
using ClientMV.UI;

namespace ClientMV.Cutscene
{
    public class Spotlight : MonoBehaviour
    {
        private RectTransform spot;
        /// <summary>
        /// The index order matters: ResizeDimRects treats 0 as the left column, 1 as the top strip,
        /// 2 as the right column and 3 as the bottom strip, and Initialize fills them in that
        /// order.
        /// </summary>
        private RectTransform?[] dimTransforms = new RectTransform[4];

        private Chore? adjustPositionsChore;

        /// <summary>
        /// These hold only the Focus tweens, so Kill can stop an unfinished focus; the tween
        /// created by Hide is never stored here.
        /// </summary>
        private Tweener? moveTween;
        private Tweener? scaleTween;

        /// <summary>
        /// Must be called once before Focus, Hide or ResizeDimRects, because those dereference
        /// spot, the dims and the chore.
        /// </summary>
        public void Initialize()
        {
            spot = transform.FindChildByName<RectTransform>("Target");

            dimTransforms[0] = transform.FindChildByName<RectTransform>("Bottom-Left Dim");
            dimTransforms[1] = transform.FindChildByName<RectTransform>("Left-Top Dim");
            dimTransforms[2] = transform.FindChildByName<RectTransform>("Top-Right Dim");
            dimTransforms[3] = transform.FindChildByName<RectTransform>("Right-Bottom Dim");

            adjustPositionsChore = Chore.Create(AdjustPositions);

            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Cancels the resize loop only when it is still running.
            if (adjustPositionsChore != null && adjustPositionsChore.IsExecuting)
            {
                adjustPositionsChore.Cancel();
            }
        }

        /// <summary>
        /// Runs once per frame while the spot's transform reports a change. Because hasChanged is
        /// cleared on each pass, the loop ends on the first frame with no move or scale, for
        /// example after the Focus tweens finish. If nothing has changed when it starts, it exits
        /// without resizing.
        /// </summary>
        private IEnumerator AdjustPositions()
        {
            while (spot.transform.hasChanged)
            {
                spot.transform.hasChanged = false;
                ResizeDimRects();
                yield return WaitFor.Update();
            }
        }

        public void ResizeDimRects()
        {
            // 로컬 좌표계에서 캔버스의 크기는 가늘에..
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();
            Vector2 canvasHalfSize = canvas.GetSize() * 0.5f;

            // Target에 붙은 Rect 크기 획득
            Vector3[] spotCorners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so [0] and [2] used below are opposite corners.
            spot.GetWorldCorners(spotCorners);
            float topMargin = 0f;
            float leftMargin = 0f;
            float rightMargin = 0f;
            float bottomMargin = 0f;
            NotchSupport notchSupport = GetComponentInParent<NotchSupport>();
            // The margins stay zero unless a NotchSupport is found up the hierarchy and notch
            // support is enabled; when set, they push the dims past the canvas edge on each side.
            if (notchSupport != null && NotchSupport.Enabled)
            {
                leftMargin = notchSupport.MarginLeft;
                rightMargin = notchSupport.MarginRight;
                topMargin = notchSupport.MarginTop;
                bottomMargin = notchSupport.MarginBottom;
            }

            // 캔버스 바깥 부분까지 가지 않도록 clamping..
            Vector3 leftDown = transform.InverseTransformPoint(spotCorners[0]);
            // Converts the corners into this object's local space and clamps them to the canvas
            // rectangle centred on the origin.
            leftDown = Vector3.Max(leftDown, -canvasHalfSize);
            Vector3 rightTop = transform.InverseTransformPoint(spotCorners[2]);
            rightTop = Vector3.Min(rightTop, canvasHalfSize);

            // Worked example: a 1000x600 canvas gives a half size of (500,300); a spot from
            // (-100,-50) to (100,50) then yields widths of 400, 200 and 400 and heights of 250,
            // 100 and 250.
            float leftWidth = leftDown.x - -canvasHalfSize.x;
            float midWidth = rightTop.x - leftDown.x;
            float rightWidth = canvasHalfSize.x - rightTop.x;
            float bottomHeight = leftDown.y - -canvasHalfSize.y;
            float midHeight = rightTop.y - leftDown.y;
            float topHeight = canvasHalfSize.y - rightTop.y;

            // dim 부분 크기 조정하기..........
            dimTransforms[0].localPosition = new Vector3(-canvasHalfSize.x - leftMargin, -canvasHalfSize.y - bottomMargin);
            dimTransforms[0].sizeDelta = new Vector2(leftWidth + leftMargin, bottomHeight + midHeight + bottomMargin);

            dimTransforms[1].localPosition = new Vector3(-canvasHalfSize.x - leftMargin, rightTop.y);
            dimTransforms[1].sizeDelta = new Vector2(leftWidth + midWidth + leftMargin, topHeight + topMargin);

            dimTransforms[2].localPosition = new Vector3(rightTop.x, leftDown.y);
            dimTransforms[2].sizeDelta = new Vector2(rightWidth + rightMargin, midHeight + topHeight + topMargin);

            dimTransforms[3].localPosition = new Vector3(leftDown.x, -canvasHalfSize.y - bottomMargin);
            dimTransforms[3].sizeDelta = new Vector2(midWidth + rightWidth + rightMargin, bottomHeight + bottomMargin);
        }

        /// <summary>
        /// With complete set to true, DOTween finishes each tween before killing it, so the scale
        /// tween's OnComplete still runs: it frees the Spotlight.Focus lock and invokes the
        /// caller's callback. With false, those callbacks are skipped.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (moveTween != null && moveTween.IsActive())
            {
                moveTween.Kill(complete);
                moveTween = null;
            }
            if (scaleTween != null && scaleTween.IsActive())
            {
                scaleTween.Kill(complete);
                scaleTween = null;
            }
        }

        public void Focus(GameObject target, float scale, System.Action? onComplete = null)
        {
            Vector3 targetPos = target.transform.position;
            // Multiplying by a vector with w set to 1 applies the matrix's translation, which
            // turns the world point into this object's local space; z is then zeroed so the spot
            // stays in the canvas plane.
            targetPos = transform.worldToLocalMatrix * new Vector4(targetPos.x, targetPos.y, targetPos.z, 1f);
            targetPos.z = 0;

            Focus(targetPos, scale, onComplete);
        }

        public void Focus(Vector3 localPosition, float scale, System.Action? onComplete = null)
        {
            float duration = CutsceneDataRepository.PresentationData.FocusMoveDuration;
            Ease ease = CutsceneDataRepository.PresentationData.FocusMoveEase;

            // Durations scale with cutscene speed; for example, 0.6 s at a TimeScale of 2 becomes
            // 0.3 s.
            duration /= CutsceneController.TimeScale;

            // The lock is held until the scale tween completes; the move tween uses the same
            // duration and ease.
            CutsceneController.Lock("Spotlight.Focus");

            float outFoucsScale = CutsceneDataRepository.PresentationData.OutFocusScale;
            // The spot restarts from the out-of-focus scale on every call, so each focus animates
            // in from the same size.
            spot.transform.localScale = new Vector3(outFoucsScale, outFoucsScale, 1f);
            gameObject.SetActive(true);

            // The scale reset above has set hasChanged, so AdjustPositions resizes the dims on its
            // first pass.
            adjustPositionsChore!.Execute();

            moveTween = spot.transform.DOLocalMove(localPosition, duration);
            moveTween.SetEase(ease);

            scaleTween = spot.transform.DOScale(scale, duration);
            scaleTween.SetEase(ease);
            scaleTween.OnComplete(() =>
            {
                CutsceneController.Free("Spotlight.Focus");
                onComplete?.Invoke();
            });
        }

        public void QuickHide()
        {
            // Deactivates at once, then completes any focus tweens, which frees the focus lock
            // through their completion callback.
            gameObject.SetActive(false);
            Kill(true);
        }

        public void Hide()
        {
            float duration = CutsceneDataRepository.PresentationData.FocusHideDuration;
            Ease ease = CutsceneDataRepository.PresentationData.FocusHideEase;
            float outFoucsScale = CutsceneDataRepository.PresentationData.OutFocusScale;

            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("Spotlight.Hide");

            adjustPositionsChore!.Execute();

            Tweener tweener = spot.transform.DOScale(new Vector3(outFoucsScale, outFoucsScale, 1f), duration);
            tweener.SetEase(ease);
            // Resizes the dims on every tween update, so they follow the shrinking spot in
            // addition to the chore loop.
            tweener.OnUpdate(() =>
            {
                ResizeDimRects();
            });
            // On completion, hides the object, releases the hide lock and completes any focus
            // tweens that are still running.
            tweener.OnComplete(() =>
            {
                gameObject.SetActive(false);
                CutsceneController.Free("Spotlight.Hide");
                Kill(true);
            });
        }
    }
}
