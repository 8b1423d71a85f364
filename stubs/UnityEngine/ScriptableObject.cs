// Stands in for the Unity engine: UnityEngine.ScriptableObject, a data asset made by CreateInstance (Awake and OnEnable run on creation).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = "";
			MonoBehaviour.FindMessage(type, "Awake")?.Invoke(instance, null);
			MonoBehaviour.FindMessage(type, "OnEnable")?.Invoke(instance, null);
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}
}
