// Stands in for the Unity engine: UnityEngine.Component, the GameObject members it passes on (tag, messages).
namespace UnityEngine
{
	public partial class Component
	{
		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag) => gameObject.CompareTag(tag);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);

		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);

		public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
	}
}
