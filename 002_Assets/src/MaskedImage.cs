/*
 * Draws a sprite through a masking shader. The sprite's own mesh, scaled and offset, is written
 * into this graphic's mesh. This RectTransform's rectangle is expressed as a UV range over the
 * sprite, so the shader can cut it out with a mask texture and an optional additive mask.
 * ModifyMesh computes that range and GetModifiedMaterial passes it on, so setters that change
 * offset or scale mark both vertices and material dirty. Materials come from a static pool shared
 * by all instances: one is taken when first needed and returned on disable.
 */
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MaskedImage : ResizableImage, IMaterialModifier
{
    /// <summary>
    /// Setting a mask marks the material dirty so the new texture reaches the shader.
    /// </summary>
    public Texture2D MaskTexture
    {
        get => maskTexture;
        set
        {
            maskTexture = value;
            SetMaterialDirty();
        }
    }
    public Texture2D AdditiveMaskTexture
    {
        get => additiveMaskTexture;
        set
        {
            additiveMaskTexture = value;
            SetMaterialDirty();
        }
    }

    /// <summary>
    /// Shared 1x1 Alpha8 texture, created on first use and bound when no additive mask is set.
    /// </summary>
    private Texture2D TransparentTexture
    {
        get
        {
            if (transparentTexture == null)
            {
                transparentTexture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                transparentTexture.SetPixel(1, 1, new Color(0, 0, 0, 0));
                transparentTexture.Apply();
            }

            return transparentTexture;
        }
    }

    /// <summary>
    /// Shifts the sprite inside the rect; both the mesh and the mask range depend on it.
    /// </summary>
    public override Vector2 Offset
    {
        get => maskOffset;
        set
        {
            maskOffset = value;
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }

    public override Vector2 Scale
    {
        get => imageScale;
        set
        {
            imageScale = value;
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }

    [SerializeField] UnityEngine.UI.Image image = null;
    [SerializeField] Texture2D maskTexture = null;
    [SerializeField] Texture2D additiveMaskTexture = null;
    [SerializeField] Vector2 imageScale = Vector2.one;
    [SerializeField] Vector2 maskOffset;

    private RectTransform rectTransform;
    private Vector4 maskArea;

    protected UnityEngine.Material material;
    /// <summary>
    /// Static, so a material released by one disabled instance can be reused by any other.
    /// </summary>
    private static List<Material> materialPool = new List<Material>();

    private static Texture2D transparentTexture;

    protected override void OnEnable()
    {
        base.OnEnable();
        rectTransform = (RectTransform)transform;

        InitImage();
        SetMaterialDirty();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Returns the material to the pool; the next GetModifiedMaterial call fetches one again.
        DespawnMaterial(ref material);
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        // Without a sprite, the mesh is left unchanged.
        if (IsActive() == false || image.overrideSprite == null)
            return;

        vh.Clear();

        var sprite = image.overrideSprite;
        var vertices = sprite.vertices;
        var uv = sprite.uv;
        var triangles = sprite.triangles;

        var spriteScale = imageScale * 100.0f;
        // Moves the mesh so the sprite centres on the rect centre whatever the pivot, then adds
        // the offset. Example: a 200x100 rect with pivot (0,0) gives (100,50).
        var spritePivotPos = -Vector2.Scale(rectTransform.rect.size, (rectTransform.pivot - new Vector2(0.5f, 0.5f))) + maskOffset;

        for (int i = 0; i < vertices.Length; ++i)
        {
            vh.AddVert(Vector2.Scale(vertices[i], spriteScale) + spritePivotPos, image.color, uv[i]);
        }
        for (int i = 0; i < triangles.Length; i += 3)
        {
            vh.AddTriangle(triangles[i], triangles[i + 1], triangles[i + 2]);
        }

        var size = rectTransform.rect.size;
        var spriteSize = sprite.rect.size;
        var scaledSpriteSize = Vector2.Scale(spriteSize, imageScale);
        // Rect size divided by sprite size; combined with the scale, it gives the part of the
        // sprite the rect covers.
        var sizeFromSprite = new Vector2(size.x / spriteSize.x, size.y / spriteSize.y);

        // Example: a 200-wide rect over a 400-wide sprite at scale 1 gives 0.5, so x runs from
        // 0.25 to 0.75.
        var minX = sizeFromSprite.x * -0.5f / imageScale.x + 0.5f;
        var minY = sizeFromSprite.y * -0.5f / imageScale.y + 0.5f;
        var maxX = sizeFromSprite.x * 0.5f / imageScale.x + 0.5f;
        var maxY = sizeFromSprite.y * 0.5f / imageScale.y + 0.5f;

        // Converts the offset to UV. Example: an offset of 40 over the 400-wide scaled sprite
        // shifts the range by -0.1, to 0.15..0.65.
        var localOffsetX = -maskOffset.x / scaledSpriteSize.x;
        var localOffsetY = -maskOffset.y / scaledSpriteSize.y;
        maskArea.x = minX + localOffsetX;
        maskArea.y = minY + localOffsetY;
        maskArea.z = maxX + localOffsetX;
        maskArea.w = maxY + localOffsetY;
    }

    public virtual UnityEngine.Material GetModifiedMaterial(UnityEngine.Material baseMaterial)
    {
        if (IsActive() == false)
            return baseMaterial;

        if (material == null)
        {
            material = SpawnMaterial();
        }

        // Copied on every call, so changes to the base material carry over.
        material.CopyPropertiesFromMaterial(baseMaterial);

        if (baseMaterial.HasProperty("_SrcBlend") == false)
        {
            material.SetInt("_SrcBlend", 5); // UnityEngine.Rendering.BlendMode.SrcAlpha);
        }

        if (baseMaterial.HasProperty("_DstBlend") == false)
        {
            material.SetInt("_DstBlend", 10); // UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        }

        material.SetTexture("_MaskTex", maskTexture);
        // Falls back to the transparent texture so the additive slot always has a texture bound.
        material.SetTexture("_AdditiveMaskTex", (additiveMaskTexture != null ? additiveMaskTexture : TransparentTexture));
        material.SetVector("_MaskAreaUV", maskArea);

        return material;
    }

    private void InitImage()
    {
        // Keeps the reference only if the Image is on this same object; otherwise it gets or adds
        // one here.
        if (image == null || image.transform != transform)
        {
            image = this.GetOrAddComponent<UnityEngine.UI.Image>();
        }

        image.type = UnityEngine.UI.Image.Type.Simple;
        // Locks the Image in the inspector; its type is forced to Simple on each enable.
        image.hideFlags = HideFlags.NotEditable;
    }

    private void SetMaterialDirty()
    {
        if (this.IsDestroyed())
            return;
        graphic.SetMaterialDirty();
    }

    private void SetVerticesDirty()
    {
        if (this.IsDestroyed())
            return;
        graphic.SetVerticesDirty();
    }

    protected virtual Material SpawnMaterial()
    {
        // Reuses the most recently returned material before creating a new one.
        if (materialPool.Count > 0)
        {
            return materialPool.RemoveLast();
        }

        var shader = IxmeZa.BundleResources.Load<Shader>("Shaders/Hidden-UI-Masked");
        var newMaterial = new Material(shader);
        newMaterial.name = "Masked Image Material";
        // Created at runtime and never saved with the scene or the build.
        newMaterial.hideFlags = HideFlags.HideAndDontSave | HideFlags.DontSaveInBuild;
        return newMaterial;
    }

    protected virtual void DespawnMaterial(ref Material mat)
    {
        if (mat)
        {
            materialPool.Add(mat);
            mat = null;
        }
    }
}
