/*
 * Sizes a RectTransform to its layout preferred size, clamped per axis between minSize and
 * maxSize, in play mode and edit mode. The size is recomputed on enable, on rect dimension
 * changes, when a Graphic on the same object dirties its vertices, and when either limit is set.
 * The ILayoutSelfController methods are empty; resizing happens directly in SetDirty.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[AddComponentMenu("Layout/Content Size Adjuster", 140)]
[RequireComponent(typeof(RectTransform))]
public class ContentSizeAdjuster : UnityEngine.EventSystems.UIBehaviour, ILayoutSelfController
{
	[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("MinSize")] private Vector2 minSize;
	[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("MaxSize")] private Vector2 maxSize;
	public Vector2 MinSize { get { return minSize; } set { minSize = value; SetDirty(); } }
	public Vector2 MaxSize { get { return maxSize; } set { maxSize = value; SetDirty(); } }

	protected ContentSizeAdjuster() {}

	private RectTransform rectTransformCache;
	private RectTransform rectTransform
	{
		get
		{
			// Unity's implicit bool check, so a destroyed cache is fetched again.
			if( !rectTransformCache)
			{
				rectTransformCache = (RectTransform)transform;
			}

			return rectTransformCache;
		}
	}

	private Graphic graphic;

	protected override void OnEnable()
	{
		base.OnEnable();
		
		graphic = GetComponent<Graphic>();
		
		if( graphic)
		{
			// Hooked here and removed in OnDisable, so a disabled adjuster stops reacting to the
			// Graphic.
			graphic.RegisterDirtyVerticesCallback( SetDirty);
		}

		SetDirty();
	}
	
	protected override void OnDisable()
	{
		if( graphic)
		{
			graphic.UnregisterDirtyVerticesCallback( SetDirty);
			graphic = null;
		}

		base.OnDisable();
	}

	protected override void OnRectTransformDimensionsChange()
	{
		SetDirty();
	}

	public virtual void SetLayoutHorizontal() {}
	public virtual void SetLayoutVertical() {}

	protected void SetDirty()
	{
		if( !IsActive())
		{
			return;
		}

		AdjustSize();
    }

	private void AdjustSize()
	{
		Vector2 adjustedSize = new Vector2( GetAdjustedSize( 0, minSize.x, maxSize.x), GetAdjustedSize( 1, minSize.y, maxSize.y));

		// Resizing only on a real difference avoids setting the same size again.
		if( !rectTransform.rect.size.Approximately( adjustedSize))
		{
			rectTransform.SetSizeWithCurrentAnchors( adjustedSize);
		}
	}
	
	private float GetAdjustedSize( int axis, float min, float max)
	{
		// A zero bound means no limit on that side; negative values count as zero, and a max below
		// min is raised to min. For example, min 100 and max 300 turn a preferred 450 into 300 and
		// a preferred 40 into 100, and max 0 leaves 450 unchanged.
		min = Mathf.Max(0, min);
		max = Mathf.Max(min, max);
		
		float size = LayoutUtility.GetPreferredSize( rectTransform, axis);

		if( !Mathf.Approximately( min, 0))
		{
			size = Mathf.Max( size, min);
		}

		if( !Mathf.Approximately( max, 0))
		{
			size = Mathf.Min( size, max);
		}

		return size;
	}
}
