// Stands in for the Unity engine: UnityEngine.UI.BaseMeshEffect, a component that changes the mesh of the Graphic beside it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		public Graphic graphic => GetComponent<Graphic>();

		protected override void OnEnable() => graphic?.SetVerticesDirty();

		protected override void OnDisable() => graphic?.SetVerticesDirty();

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
