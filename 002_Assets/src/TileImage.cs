/*
 * Turns the quad of a Simple Image into a tiled fill by rewriting its UVs. A texture with Repeat
 * wrap mode then repeats across the rect at the sprite's pixel size times tileScale. OnEnable
 * makes sure an Image sits on the same object and locks it to Simple type, because ModifyMesh
 * handles only the six-vertex quad that type produces. Property setters mark the mesh or material
 * dirty so the effect reruns. With ignoreRotation set, Update also reruns it whenever the world
 * rotation changes.
 */
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[DisallowMultipleComponent]
[AddComponentMenu("UI/Tile Image")]
public class TileImage : BaseMeshEffect
{
	#region Fields

	[SerializeField]
	private Image image;

	[SerializeField]
	private bool ignoreRotation;
	private RectTransform rectTransform;

	[SerializeField]
	private Vector2 tileOrigin = Vector2.one / 2;
	[SerializeField]
	private Vector2 tilePivot = Vector2.one / 2;
	[SerializeField]
	private Vector2 tileScale = Vector2.one;

	private List<UIVertex> verts = new List<UIVertex>();
	private Quaternion prevRotation = Quaternion.identity;

	#endregion

	#region Properties

	public Sprite Sprite
	{
		get => image.sprite;
		set
		{
			image.sprite = value;
			SetVerticesDirty();
		}
	}

	public Color Color
	{
		get => image.color;
		set
		{
			image.color = value;
			SetVerticesDirty();
		}
	}
	
	public Material Material
	{
		get => image.material;
		set
		{
			image.material = value;
			SetMaterialDirty();
		}
	}

	public Vector2 TileOrigin
	{
		get => tileOrigin;
		set
		{
			tileOrigin = value;
			SetVerticesDirty();
		}
	}

	public Vector2 TilePivot
	{
		get => tilePivot;
		set
		{
			tilePivot = value;
			SetVerticesDirty();
		}
	}

	public Vector2 TileScale
	{
		get => tileScale;
		set
		{
			tileScale = value;
			SetVerticesDirty();
		}
	}
	#endregion

	#region Methods

	protected override void OnEnable()
	{
		base.OnEnable();

		rectTransform = (RectTransform)transform;
		InitImage();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Clears the NotEditable flag set in InitImage, so the Image can be edited again while the
		// effect is off.
		image.hideFlags = HideFlags.None;
	}

	[UnityHandler]
	private void Update()
	{
		if (ignoreRotation && prevRotation != rectTransform.rotation)
		{
			prevRotation = rectTransform.rotation;
			SetVerticesDirty();
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || !image.overrideSprite)
			return;
		
		if (image.overrideSprite.texture.wrapMode != TextureWrapMode.Repeat)
			return;
		
		vh.GetUIVertexStream(verts);
		
		if (verts.Count == 0)
			return;
		
		// Any other vertex count means the image is not a single quad, so the mesh is left as
		// generated.
		if (verts.Count != 6)
		{
			Debug.LogWarning($"The image type may not be '{Image.Type.Simple}'");
			return;
		}
		
		vh.Clear();
		GenerateTiledSpriteForWrapModeRepeat();
		vh.AddUIVertexTriangleStream(verts);
	}

	private void InitImage()
	{
		if (image == null || image.transform != transform)
			image = this.GetOrAddComponent<Image>();
		
		image.type = Image.Type.Simple;
		
		image.hideFlags = HideFlags.NotEditable;
	}

	private void GenerateTiledSpriteForWrapModeRepeat()
	{
		var rect = rectTransform.rect.size;
		var aspectRatio = rect.x / rect.y;

		for (var i = 0; i < verts.Count; i++)
		{
			var vert = verts[i];
			// Shifting by tileOrigin and stretching x by the aspect ratio makes one UV unit the
			// same length on both axes, measured in rect heights.
			vert.uv0 -= tileOrigin;
			vert.uv0.x *= aspectRatio;
			verts[i] = vert;
		}

		if (ignoreRotation)
		{
			var rotation = Quaternion.Euler(0, 0, rectTransform.localRotation.eulerAngles.z);
			// The pivot lies between the first and third vertices' UVs, weighted by tileOrigin.
			// Rotating the UVs by the rect's z angle counters the rect's rotation in the tile
			// pattern.
			var pivot = new Vector2(Mathf.Lerp(verts[0].uv0.x, verts[2].uv0.x, tileOrigin.x), Mathf.Lerp(verts[0].uv0.y, verts[2].uv0.y, tileOrigin.y));

			for (var i = 0; i < verts.Count; i++)
			{
				var vert = verts[i];
				vert.uv0 -= pivot;
				vert.uv0 = rotation * vert.uv0;
				vert.uv0 += pivot;
				verts[i] = vert;
			}
		}

		var spriteSize = Vector2.Scale(image.overrideSprite.rect.size, tileScale);
		// Both axes divide the rect height, to match the aspect-scaled UVs. Example: a 200×100
		// rect, a 50×50 sprite and tileScale 1 give aspect 2 and offset (2,2). So x spans -2..2
		// and y spans -1..1, giving four tiles across and two down, each 50 units.
		var tileScaleOffset = new Vector2(rect.y / spriteSize.x, rect.y / spriteSize.y);
		for (var i = 0; i < verts.Count; i++)
		{
			var vert = verts[i];
			vert.uv0.Scale(tileScaleOffset);
			// tilePivot then shifts where the tile grid starts within the texture.
			vert.uv0 += tilePivot;
			verts[i] = vert;
		}
	}

	private void SetVerticesDirty() =>
		GraphicEx.SetVerticesDirty(graphic);

	private void SetMaterialDirty() =>
		GraphicEx.SetMaterialDirty(graphic);
	#endregion
}
