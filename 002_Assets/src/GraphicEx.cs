/*
 * Null-tolerant extension wrappers for marking a UI Graphic dirty. Each returns on null, calls the
 * Graphic's own method, then calls an editor-only hook. Calls to the Conditional methods are
 * removed from builds without UNITY_EDITOR defined, and their bodies here are empty.
 */
using System.Diagnostics;
using UnityEngine.UI;

public static class GraphicEx
{
	public static void SetMaterialDirty (this Graphic graphic)
	{
		if (graphic == null)
		{
			return;
		}

		// The instance method takes precedence over this extension, so this call does not recurse.
		graphic.SetMaterialDirty ();
		SetDirty (graphic, "SetMaterialDirty");
	}

	public static void SetVerticesDirty (this Graphic graphic)
	{
		if (graphic == null)
		{
			return;
		}

		graphic.SetVerticesDirty ();
		SetDirty (graphic, "SetVerticesDirty");
	}

	public static void SetLayoutDirty (this Graphic graphic)
	{
		if (graphic == null)
		{
			return;
		}

		graphic.SetLayoutDirty ();
		SetDirty (graphic, "SetLayoutDirty");
	}

	public static void SetAllDirty(this Graphic graphic)
	{
		if (graphic == null)
		{
			return;
		}

		graphic.SetAllDirty();
		SetDirty (graphic, "SetLayoutDirty");
	}

	[Conditional("UNITY_EDITOR")]
	public static void RepaintScene()
	{

	}

	[Conditional("UNITY_EDITOR")]
	private static void SetDirty (Graphic graphic, string name)
	{

	}
}
