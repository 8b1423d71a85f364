// Stands in for the Unity engine: UnityEngine.UI.ScrollRect, scrolls its content inside the viewport (drags move the content;
// the normalised position is where the content stands between its ends).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped,
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		private RectTransform viewportValue;
		private Vector2 pointerStartLocal;
		private Vector2 contentStartPosition;
		private bool dragging;

		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		public RectTransform content { get; set; }

		public bool horizontal { get; set; } = true;

		public bool vertical { get; set; } = true;

		public MovementType movementType { get; set; } = MovementType.Elastic;

		public bool inertia { get; set; } = true;

		public Scrollbar horizontalScrollbar { get; set; }

		public Scrollbar verticalScrollbar { get; set; }

		public Vector2 velocity { get; set; }

		public RectTransform viewport
		{
			get { return viewportValue; }
			set { viewportValue = value; }
		}

		private RectTransform ViewRect => viewportValue != null ? viewportValue : (RectTransform)transform;

		public virtual void StopMovement() => velocity = Vector2.zero;

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		// The content's lower edge relative to the view's, over the distance it can move: 0 at one end, 1 at the other.
		private float GetNormalizedPosition(int axis)
		{
			if (content == null)
			{
				return 0f;
			}
			Rect view = ViewRect.rect;
			Rect contentRect = content.rect;
			float contentMin = content.localPosition[axis] + contentRect.min[axis];
			float hidden = contentRect.size[axis] - view.size[axis];
			if (hidden <= 0f)
			{
				return contentMin > view.min[axis] ? 1f : 0f;
			}
			return (view.min[axis] - contentMin) / hidden;
		}

		private void SetNormalizedPosition(float value, int axis)
		{
			if (content == null)
			{
				return;
			}
			Rect view = ViewRect.rect;
			Rect contentRect = content.rect;
			float hidden = contentRect.size[axis] - view.size[axis];
			float contentMin = view.min[axis] - value * hidden;
			Vector3 local = content.localPosition;
			float newPosition = contentMin - contentRect.min[axis];
			if (Mathf.Abs(local[axis] - newPosition) > 0.01f)
			{
				local[axis] = newPosition;
				content.localPosition = local;
				velocity = Vector2.zero;
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
			{
				return;
			}
			pointerStartLocal = eventData.position;
			contentStartPosition = content.anchoredPosition;
			dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			// The drag offset is taken straight from screen positions; Unity's ScrollRect first
			// converts them into the view rect's local space.
			Vector2 delta = eventData.position - pointerStartLocal;
			Vector2 position = contentStartPosition + delta;
			if (!horizontal)
			{
				position.x = content.anchoredPosition.x;
			}
			if (!vertical)
			{
				position.y = content.anchoredPosition.y;
			}
			if (position != content.anchoredPosition)
			{
				content.anchoredPosition = position;
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				dragging = false;
			}
		}

		/// <summary>
		/// Scroll-wheel input does nothing in this stub; Unity's ScrollRect moves the content by
		/// the scroll delta.
		/// </summary>
		public virtual void OnScroll(PointerEventData data)
		{
		}

		/// <summary>
		/// Nothing runs each frame here, so movementType, inertia, velocity and the scrollbars are
		/// kept but never applied; Unity's ScrollRect uses them to clamp, spring back, glide and
		/// update the scrollbars.
		/// </summary>
		protected virtual void LateUpdate()
		{
		}

		public virtual void CalculateLayoutInputHorizontal()
		{
		}

		public virtual void CalculateLayoutInputVertical()
		{
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}

		// The rect the content scrolls in: the viewport, or the scroll rect itself when none is set.
		public RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

		// How fast the inertial movement slows down (velocity left after one second).
		public float decelerationRate { get; set; } = 0.135f;
	}
}
