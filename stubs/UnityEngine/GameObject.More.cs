// Stands in for the Unity engine: UnityEngine.GameObject, its layer, tag and messages sent by name.
using System.Linq;

namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag) => this.tag == tag;

		public SceneManagement.Scene scene => new SceneManagement.Scene(SceneHandle);

		// Calls the method on every active behaviour of this object that has it.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>().ToArray())
			{
				if (behaviour.isActiveAndEnabled && MonoBehaviour.FindMessage(behaviour.GetType(), methodName) != null)
				{
					behaviour.SendMessageCall(methodName, value);
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

		// Calls the method on this object and every active child.
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.Children.ToArray())
			{
				if (child.gameObject.activeInHierarchy)
				{
					child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
