// Stands in for the Unity engine: UnityEngine.UI.Graphic, a UI element with a colour and material (values kept; the mesh is built
// on request through OnPopulateMesh and the mesh effects, nothing is drawn).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		protected static Material s_DefaultUI;
		protected static VertexHelper s_VertexHelper = new VertexHelper();

		protected Material m_Material;
		private UnityAction dirtyLayoutCallback;
		private UnityAction dirtyVerticesCallback;
		private UnityAction dirtyMaterialCallback;
		private Color colorValue = Color.white;

		public static Material defaultGraphicMaterial => s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")));

		public virtual Color color
		{
			get { return colorValue; }
			set
			{
				if (colorValue != value)
				{
					colorValue = value;
					SetVerticesDirty();
				}
			}
		}

		public virtual bool raycastTarget { get; set; } = true;

		public virtual Material defaultMaterial => defaultGraphicMaterial;

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material != value)
				{
					m_Material = value;
					SetMaterialDirty();
				}
			}
		}

		// The material after the modifiers (IMaterialModifier components) on this object changed it.
		public virtual Material materialForRendering
		{
			get
			{
				Material current = material;
				foreach (IMaterialModifier modifier in GetComponents<IMaterialModifier>())
				{
					current = modifier.GetModifiedMaterial(current);
				}
				return current;
			}
		}

		public virtual Texture mainTexture => material != null ? material.mainTexture : null;

		public RectTransform rectTransform => transform as RectTransform;

		public Canvas canvas => GetComponentInParent<Canvas>();

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer renderer = GetComponent<CanvasRenderer>();
				return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		public virtual void SetLayoutDirty() => dirtyLayoutCallback?.Invoke();

		public virtual void SetVerticesDirty() => dirtyVerticesCallback?.Invoke();

		public virtual void SetMaterialDirty() => dirtyMaterialCallback?.Invoke();

		public void RegisterDirtyLayoutCallback(UnityAction action) => dirtyLayoutCallback += action;

		public void UnregisterDirtyLayoutCallback(UnityAction action) => dirtyLayoutCallback -= action;

		public void RegisterDirtyVerticesCallback(UnityAction action) => dirtyVerticesCallback += action;

		public void UnregisterDirtyVerticesCallback(UnityAction action) => dirtyVerticesCallback -= action;

		public void RegisterDirtyMaterialCallback(UnityAction action) => dirtyMaterialCallback += action;

		public void UnregisterDirtyMaterialCallback(UnityAction action) => dirtyMaterialCallback -= action;

		// Nothing is drawn, so a rebuild has no geometry to send.
		public virtual void Rebuild(CanvasUpdate update)
		{
		}

		public virtual void SetNativeSize()
		{
		}

		// Builds this graphic's mesh into the helper: its own quad, then each mesh effect on the object.
		public void PopulateMesh(VertexHelper vh)
		{
			OnPopulateMesh(vh);
			foreach (IMeshModifier modifier in GetComponents<IMeshModifier>())
			{
				modifier.ModifyMesh(vh);
			}
		}

		// One quad over the rect in the graphic's colour.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		protected override void OnRectTransformDimensionsChange() => SetVerticesDirty();
	}
}
