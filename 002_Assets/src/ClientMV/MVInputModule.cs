/*
 * Each time a LoadCompleted message arrives, the configured pixel drag thresholds are copied onto
 * the object named EventSystem. The shared value goes to Unity's EventSystem, and the per-axis
 * values go to an MVStandaloneInputModule on that same object if one is attached.
 */
using Melvezo;
using UnityEngine.EventSystems;

namespace ClientMV
{
    public class MVInputModule : Melvezo.InputModule
    {
        public int DragThreshold = 5;
        public int DragThresholdHorizontal = 5;
        public int DragThresholdVertical = 5;

        /// <summary>
        /// This handler runs for every LoadCompleted message, so the values are applied again after
        /// each scene load.
        /// </summary>
        [Handler]
        private void OnHandle(MVSceneLoadModule.LoadCompleted msg)
        {
            var eventSystem = GameObjectEx.Find("EventSystem");
            var eventSystemComponent = eventSystem.GetComponent<EventSystem>();
            if (eventSystemComponent != null)
            {
                eventSystemComponent.pixelDragThreshold = DragThreshold;
            }
            var mvInput = eventSystem.GetComponent<MVStandaloneInputModule>();
            if (mvInput != null)
            {
                mvInput.PixelDragThresholdHorizontal = DragThresholdHorizontal;
                mvInput.PixelDragThresholdVertical = DragThresholdVertical;
            }
        }
    }
}
