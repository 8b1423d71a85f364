// Stands in for the Unity engine: UnityEngine.Renderer, what draws an object: its materials and sorting (kept; nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] sharedMaterialList = new Material[0];
		private bool instanced;

		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return sharedMaterialList.Length > 0 ? sharedMaterialList[0] : null; }
			set { sharedMaterialList = new[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])sharedMaterialList.Clone(); }
			set { sharedMaterialList = (Material[])value.Clone(); instanced = false; }
		}

		// The renderer's own copy of its first material (see materials).
		public Material material
		{
			get { return materials.Length > 0 ? sharedMaterialList[0] : null; }
			set
			{
				sharedMaterial = value;
				instanced = true;
			}
		}

		// The renderer's own copies of all its materials, made on first use as Unity does.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < sharedMaterialList.Length; i++)
					{
						if (sharedMaterialList[i] != null)
							sharedMaterialList[i] = new Material(sharedMaterialList[i]);
					}
					instanced = true;
				}
				return (Material[])sharedMaterialList.Clone();
			}
		}

		/// <summary>
		/// The block is dropped here; Unity applies its values when this renderer draws.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
		}
	}
}
