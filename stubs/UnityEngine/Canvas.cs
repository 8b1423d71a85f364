// Stands in for the Unity engine: UnityEngine.Canvas, the root of a UI (its settings are kept; nothing is drawn).
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		private int sortingOrderValue;

		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public bool overrideSorting { get; set; }

		public float planeDistance { get; set; } = 100f;

		public float referencePixelsPerUnit { get; set; } = 100f;

		public int sortingOrder
		{
			get { return sortingOrderValue; }
			set { sortingOrderValue = value; }
		}

		// The outermost canvas above this one (this one when there is none).
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		public bool isRootCanvas => rootCanvas == this;
	}
}
