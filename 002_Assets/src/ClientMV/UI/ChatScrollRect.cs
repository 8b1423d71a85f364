/*
 * Scroll view for the chat list that keeps the stock ScrollRect drag behaviour and only adds a log
 * line at each drag stage.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class ChatScrollRect : ScrollRect
    {
        /// <summary>
        /// Each override calls the base first, so the log line never changes how drag state is set
        /// up or applied.
        /// </summary>
        public override void OnInitializePotentialDrag(PointerEventData eventData)
		{
			base.OnInitializePotentialDrag(eventData);

			Debug.Log($"ChatScrollRect OnInitializePotentialDrag");
        }

		public override void OnBeginDrag(PointerEventData eventData)
		{
			base.OnBeginDrag(eventData);

			Debug.Log($"ChatScrollRect OnBeginDrag");
		}

		public override void OnDrag(PointerEventData eventData)
		{
			base.OnDrag(eventData);

			Debug.Log($"ChatScrollRect OnDrag");
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);

			Debug.Log($"ChatScrollRect OnEndDrag");
		}
	}
}
