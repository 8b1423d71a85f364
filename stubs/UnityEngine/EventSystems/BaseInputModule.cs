// Stands in for the Unity engine: UnityEngine.EventSystems.BaseInputModule, turns input into UI events for its event system.
namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		private BaseInput inputValue;

		// The BaseInput on the module's object, added when there is none.
		public BaseInput input
		{
			get
			{
				if (inputValue == null)
				{
					inputValue = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();
				}
				return inputValue;
			}
		}

		public abstract void Process();
	}
}
