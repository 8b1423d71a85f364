// Stands in for the Unity engine: UnityEngine.RectTransform, a Transform with a rectangle placed by anchors in its parent's rectangle.
// Its local position is the anchor point in the parent plus anchoredPosition; the rectangle's size follows the parent's.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal,
			Vertical,
		}

		private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
		private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
		private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
		private Vector2 pivotValue = new Vector2(0.5f, 0.5f);

		private RectTransform ParentRect => parent as RectTransform;

		// The parent's rectangle size (zero at the root, where a canvas takes the screen).
		private Vector2 ParentSize
		{
			get
			{
				RectTransform p = ParentRect;
				if (p != null)
				{
					return p.rect.size;
				}
				// A root object gets the screen size only when it has a Canvas, and zero
				// otherwise. The render mode and any canvas scaling are not considered, whereas
				// Unity sizes a world-space canvas by its own rect.
				return GetComponent<Canvas>() != null ? new Vector2(Screen.width, Screen.height) : Vector2.zero;
			}
		}

		// Where the anchors put the pivot when anchoredPosition is zero, in the parent's local space.
		private Vector2 AnchorReference
		{
			get
			{
				RectTransform p = ParentRect;
				if (p == null)
				{
					return Vector2.zero;
				}
				Rect parentRect = p.rect;
				return parentRect.min + Vector2.Scale(parentRect.size, anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue));
			}
		}

		public Vector2 anchorMin
		{
			get { return anchorMinValue; }
			set { Vector2 kept = anchoredPosition; anchorMinValue = value; anchoredPosition = kept; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxValue; }
			set { Vector2 kept = anchoredPosition; anchorMaxValue = value; anchoredPosition = kept; }
		}

		public Vector2 pivot
		{
			get { return pivotValue; }
			set { Vector2 kept = anchoredPosition; pivotValue = value; anchoredPosition = kept; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorReference; }
			set
			{
				Vector2 p = AnchorReference + value;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentSize, anchorMaxValue - anchorMinValue) + sizeDeltaValue;
				return new Rect(-Vector2.Scale(size, pivotValue), size);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
			set
			{
				Vector2 offset = value - offsetMin;
				Vector2 position = anchoredPosition;
				sizeDeltaValue -= offset;
				anchoredPosition = position + Vector2.Scale(offset, Vector2.one - pivotValue);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
			set
			{
				Vector2 offset = value - offsetMax;
				Vector2 position = anchoredPosition;
				sizeDeltaValue += offset;
				anchoredPosition = position + Vector2.Scale(offset, pivotValue);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 delta = sizeDeltaValue;
			delta[i] = size - ParentSize[i] * (anchorMaxValue[i] - anchorMinValue[i]);
			sizeDelta = delta;
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}
	}
}
