/*
 * Converts drag callbacks into assistant messages. Begin-drag stores the press position, each drag
 * step reports movement relative to the previous step, and drop reports where the pointer was
 * released; all three are skipped while inactive.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
    [AddComponentMenu("")]
    public class DetailCardAssistant : MVUIAssistant, IBeginDragHandler, IDragHandler, IDropHandler
    {
        /// <summary>
        /// These static message objects are reused across instances, and each event rewrites their
        /// fields just before Dispatch.
        /// </summary>
        static MVUIMessage.AssistBeginDrag beginDragMsg = new MVUIMessage.AssistBeginDrag();
        static MVUIMessage.AssistDrag dragMsg = new MVUIMessage.AssistDrag();
        static MVUIMessage.AssistDrop dropMsg = new MVUIMessage.AssistDrop();

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }

            pressed = false;

            beginDragMsg.Origin = eventData.pressPosition;
            mousePosition = eventData.pressPosition;
            Dispatch(beginDragMsg);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }

            pressed = false;

            dragMsg.Origin = mousePosition;
            // Delta is measured from the last stored position, so consecutive steps add up to the
            // total drag distance.
            dragMsg.Delta = eventData.position - mousePosition;
            mousePosition = eventData.position;
            Dispatch(dragMsg);
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }

            dropMsg.Position = eventData.position;
            Dispatch(dropMsg);
        }
    }
}
