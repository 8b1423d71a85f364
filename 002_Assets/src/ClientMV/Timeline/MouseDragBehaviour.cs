/*
 * Replays a mouse drag on the UI through Unity's EventSystem for the length of a timeline clip.
 * OnBehaviourPlay raycasts at the start point and sends pointer-down and begin-drag. ProcessFrame
 * then moves the shared PointerEventData along a straight line toward the end point, in step with
 * clip time, and sends drag. OnBehaviourPause raycasts at the end point, sends drop, pointer-up
 * and end-drag, and clears the data. Initialize has to set both points before the clip plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;

namespace ClientMV.Timeline
{
    /// <summary>
    /// MouseDragPlayable 의 동작: 시작점에서 누르고 끌기 시작해, 클립 시간에 맞춰 끝점까지 끌고, 클립이 끝나면 놓습니다.
    /// </summary>
    internal class MouseDragBehaviour : PlayableBehaviour
    {
        private Vector2Int startPosition;
        private Vector2Int endPosition;
        /// <summary>
        /// Null when there was no EventSystem, nothing was hit at the start, or after release; the
        /// later callbacks check it and skip their work.
        /// </summary>
        private PointerEventData pointerData;

        public void Initialize(Vector2Int startPosition_, Vector2Int endPosition_)
        {
            this.startPosition = startPosition_;
            this.endPosition = endPosition_;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (EventSystem.current == null)
            {
                return;
            }

            pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = this.startPosition;
            pointerData.pressPosition = this.startPosition;

            // If nothing is under the start point, the data is dropped, so ProcessFrame and
            // OnBehaviourPause do nothing for this clip.
            var target = Raycast(pointerData);
            if (target == null)
            {
                pointerData = null;
                return;
            }

            // ExecuteHierarchy walks up from the hit object and returns the object that handled
            // the event, so the press and drag targets can be parents of the hit object.
            pointerData.pointerPress = ExecuteEvents.ExecuteHierarchy(target, pointerData, ExecuteEvents.pointerDownHandler);
            pointerData.pointerDrag = ExecuteEvents.ExecuteHierarchy(target, pointerData, ExecuteEvents.beginDragHandler);
            pointerData.dragging = pointerData.pointerDrag != null;
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (pointerData == null || pointerData.pointerDrag == null)
            {
                return;
            }

            var duration = playable.GetDuration();
            // Fraction of the clip already played: time 0.5 of a duration of 2 gives 0.25, a point
            // a quarter of the way along. A zero-length clip jumps straight to the end point.
            var t = duration > 0 ? (float)(playable.GetTime() / duration) : 1f;
            var position = Vector2.Lerp(this.startPosition, this.endPosition, Mathf.Clamp01(t));
            // Delta is taken before position is overwritten, so it is the movement since the
            // previous frame.
            pointerData.delta = position - pointerData.position;
            pointerData.position = position;
            ExecuteEvents.Execute(pointerData.pointerDrag, pointerData, ExecuteEvents.dragHandler);
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            if (pointerData == null)
            {
                return;
            }

            // The drop target is always searched at the exact end point, whatever position the
            // last frame reached.
            pointerData.position = this.endPosition;
            var dropTarget = Raycast(pointerData);
            if (dropTarget != null)
            {
                ExecuteEvents.ExecuteHierarchy(dropTarget, pointerData, ExecuteEvents.dropHandler);
            }

            if (pointerData.pointerPress != null)
            {
                ExecuteEvents.Execute(pointerData.pointerPress, pointerData, ExecuteEvents.pointerUpHandler);
            }

            if (pointerData.pointerDrag != null)
            {
                ExecuteEvents.Execute(pointerData.pointerDrag, pointerData, ExecuteEvents.endDragHandler);
            }

            pointerData = null;
        }

        private static GameObject Raycast(PointerEventData data)
        {
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, raycastResults);
            return raycastResults.Count > 0 ? raycastResults[0].gameObject : null;
        }
    }
}
