/*
 * Simulates a mouse click at a fixed screen position when a clip starts. The behaviour raycasts
 * through the current EventSystem, picks the first hit, and sends pointer down, up and click
 * events to the same object.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Playables;
    using System.Collections.Generic;

    internal class MouseClickBehaviour : PlayableBehaviour
    {
        /// <summary>
        /// Screen position in pixels, converted to a Vector2 for the pointer event.
        /// </summary>
        private Vector2Int position;

        public void Initialize(Vector2Int position_)
        {
            this.position = position_;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Without an active EventSystem there is nothing to raycast against, so no click is
            // sent.
            if (EventSystem.current == null)
            {
                return;
            }

            PointerEventData pointerData = new PointerEventData(EventSystem.current);

            pointerData.position = this.position;
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, raycastResults);
            if (raycastResults.Count > 0)
            {
                // ExecuteHierarchy walks up from the hit object to the first one that handles
                // pointer down and returns it; up and click then go to that object so all three
                // events share one target.
                var go = ExecuteEvents.ExecuteHierarchy(raycastResults[0].gameObject, pointerData, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(go, pointerData, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(go, pointerData, ExecuteEvents.pointerClickHandler);
            }
        }
    }
}
