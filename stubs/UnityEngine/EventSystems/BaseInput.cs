// Stands in for the Unity engine: UnityEngine.EventSystems.BaseInput, the input an input module reads (passes to UnityEngine.Input).
namespace UnityEngine.EventSystems
{
	public class BaseInput : UIBehaviour
	{
		public virtual Vector2 mousePosition => Input.mousePosition;

		public virtual bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);

		public virtual bool GetMouseButtonUp(int button) => Input.GetMouseButtonUp(button);

		public virtual bool GetMouseButton(int button) => Input.GetMouseButton(button);
	}
}
