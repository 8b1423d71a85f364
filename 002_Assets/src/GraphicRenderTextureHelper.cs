/*
 * Draws a RectTransform's child Graphics straight into a RenderTexture outside the normal canvas
 * pass. The static constructor fetches the Graphic worker mesh through reflection and builds a
 * hidden RT material from a bundled shader. Rendering is skipped when the worker mesh was not
 * found. For each child graphic, RenderGraphicNow rebuilds its mesh, clones its material with RT
 * flags, texture and a widened clip rect, draws every pass with a matrix into the target's pixel
 * space, and destroys the clone.
 */
using System.Collections.Generic;
using System.Reflection;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

public static class GraphicRenderTextureHelper
{
	private static List<Graphic> graphics = new List<Graphic>();
	private static Mesh workerMesh;
	private static Material defaultMaterialForRT;

    static GraphicRenderTextureHelper()
    {
        // workerMesh is a non-public static property of Graphic; Rebuild fills it with a graphic's
        // geometry, so drawing it right after Rebuild draws that graphic.
        PropertyInfo pi = typeof(Graphic).GetProperty("workerMesh", BindingFlags.Static | BindingFlags.NonPublic);
        if (pi != null)
        {
            workerMesh = (Mesh)pi.GetValue(null, null);
        }

        if (workerMesh == null)
        {
            Debug.LogError("Could not get value from 'Graphic.s_VertexHelper'. GraphicRenderTexture is not available.");
        }

		var shader = IxmeZa.BundleResources.Load<Shader>("Shaders/Hidden-UI-Default (RT)");
		if (shader == null)
		{
			Debug.LogError("No 'Hidden/UI/Default (RenderTexture)' shader found. GraphicRenderTexture is not available.");
		}

		defaultMaterialForRT = new Material(shader);
		// Hidden and not saved, so the shared material stays out of the hierarchy and scene files.
		defaultMaterialForRT.hideFlags = HideFlags.HideAndDontSave;
    }

    public static void RenderGraphicNow(RenderTexture rt, RectTransform target)
	{
		RenderGraphicNow(rt, target, Color.clear, true);
	}

	public static void RenderGraphicNow(RenderTexture rt, RectTransform target, Color clearColor)
	{
		RenderGraphicNow(rt, target, clearColor, true);
	}

	public static void RenderGraphicNow(RenderTexture rt, RectTransform target, Color clearColor, bool clear)
	{
		if (workerMesh == null || defaultMaterialForRT == null)
		{
			return;
		}

		if (rt == null || target == null)
		{
			Debug.LogWarning("texture or target is null.");
			return;
		}

		// An inactive target is enabled for the draw and disabled again at the end.
		bool active = target.GetActiveSelf();
		if (!active)
		{
			target.SetActive(true);
		}

		Graphics.SetRenderTarget(rt);

		if (clear)
		{
			GL.Clear(true, true, clearColor);
		}

		GL.PushMatrix();

		Rect rect = target.rect;
		// Pixel projection over the target's local rect, so local coordinates map onto the whole
		// texture; e.g. a rect from -50 to 50 spans its full width.
		GL.LoadPixelMatrix(rect.x, rect.xMax, rect.y, rect.yMax);

		Camera currentCamera = Camera.current;
		// Uses the current camera's position and rotation when one is rendering, otherwise
		// identity.
		Matrix4x4 cameraMatrix = (currentCamera != null) ? Matrix4x4.TRS(currentCamera.transform.position, currentCamera.transform.rotation, Vector3.one) : Matrix4x4.identity;
		// The shared static list is refilled on each call; the graphic on the target itself is
		// skipped.
		target.GetComponentsInChildren<Graphic>(graphics);
		foreach (Graphic graphic in graphics)
		{
			if (graphic.transform == target)
			{
				continue;
			}

			// Marking vertices dirty makes Rebuild regenerate geometry into the worker mesh even
			// when nothing changed.
			graphic.SetVerticesDirty();
			graphic.Rebuild(CanvasUpdate.PreRender);

			Material mat = graphic.materialForRendering;
			// The stock UI material is swapped for the RT variant.
			if (mat == Graphic.defaultGraphicMaterial)
			{
				mat = defaultMaterialForRT;
			}

			Material renderMaterial = new Material(mat);
			renderMaterial.CopyPropertiesFromMaterial(mat);
			renderMaterial.SetFloat("_RT", 1);
			// Children of an object named FxRoot whose UIEffect uses a non-normal blend mode also
			// get the _RTMode flag.
			if (graphic.transform.parent.name == "FxRoot")
			{
				UIEffect effect = graphic.transform.GetComponent<UIEffect>();
				if (effect != null && effect.BlendMode != UIEffect.BlendModes.Normal)
				{
					renderMaterial.SetFloat("_RTMode", 1);
				}
			}

			Texture mainTexture = graphic.mainTexture;
			renderMaterial.SetTexture("_MainTex", mainTexture);
			Texture2D mainTexture2D = mainTexture as Texture2D;
			// Alpha8 textures get white added to RGB, so sampling yields white with the texture's
			// alpha, as the stock UI shader does for font textures.
			Color textureSampleAddColor = (mainTexture2D != null && mainTexture2D.format == TextureFormat.Alpha8) ? new Color(1, 1, 1, 0) : Color.clear;
			renderMaterial.SetColor("_TextureSampleAdd", textureSampleAddColor);

			Rect clipRect = (graphic.transform as RectTransform).rect;
			// The clip rect extends a full width and height past each side; e.g. a rect from 0 to
			// 100 clips at -100 to 200, so the graphic is not clipped by its own bounds.
			renderMaterial.SetVector("_ClipRect", new Vector4(clipRect.x - clipRect.width, clipRect.y - clipRect.height, clipRect.xMax + clipRect.width, clipRect.yMax + clipRect.height));

			for (int i = 0; i < renderMaterial.passCount; i++)
			{
				if (!renderMaterial.SetPass(i))
				{
					continue;
				}

				// Graphic local to world, world to target local, then the camera offset.
				Graphics.DrawMeshNow(workerMesh, cameraMatrix * target.worldToLocalMatrix * graphic.transform.localToWorldMatrix);
			}

			// Destroy cannot be used in edit mode, so clones are destroyed immediately there.
			if (Application.isEditor == true && Application.isPlaying == false)
			{
				Object.DestroyImmediate(renderMaterial);
			}
			else
			{
				Object.Destroy(renderMaterial);
			}
		}

		GL.PopMatrix();

		if (!active)
		{
			target.SetActive(false);
		}
	}
}
