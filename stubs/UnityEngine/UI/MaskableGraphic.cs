// Stands in for the Unity engine: UnityEngine.UI.MaskableGraphic, a Graphic that a Mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic, IMaterialModifier
	{
		[System.Serializable]
		public class CullStateChangedEvent : Events.UnityEvent<bool>
		{
		}

		public CullStateChangedEvent onCullStateChanged { get; set; } = new CullStateChangedEvent();

		public bool maskable { get; set; } = true;

		public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
	}
}
