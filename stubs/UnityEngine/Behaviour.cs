// Stands in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		private bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
				{
					return;
				}

				enabledValue = value;
				if (this is MonoBehaviour behaviour && gameObject != null && gameObject.activeInHierarchy)
				{
					if (value)
					{
						behaviour.Activate();
					}
					else if (behaviour.IsAwake)
					{
						behaviour.SendMessageCall("OnDisable");
					}
				}
			}
		}

		public bool isActiveAndEnabled => enabledValue && gameObject != null && gameObject.activeInHierarchy;
	}
}
