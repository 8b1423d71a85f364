using UnityEngine.EventSystems;

namespace Melvezo
{
	/// <summary>
	/// 이 오브젝트를 끄는 입력을 메시지로 보냅니다: BeginDragged, Dragged, EndDragged (filter 는 EventName, 없으면 오브젝트 이름).
	/// </summary>
	public class DragAssistant : UnityAssistantBase, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public class BeginDragged : PointerMessageBase { }
		public class Dragged : PointerMessageBase { }
		public class EndDragged : PointerMessageBase { }

		static readonly BeginDragged beginDraggedMsg = new BeginDragged();
		static readonly Dragged draggedMsg = new Dragged();
		static readonly EndDragged endDraggedMsg = new EndDragged();

		public void OnBeginDrag(PointerEventData eventData)
		{
			Dispatch(beginDraggedMsg, eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			Dispatch(draggedMsg, eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Dispatch(endDraggedMsg, eventData);
		}
	}
}
