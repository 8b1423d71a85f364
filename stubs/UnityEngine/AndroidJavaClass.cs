// Stands in for Unity's Android JNI bridge: AndroidJavaClass, a C# handle on a Java class
// for its static fields and methods. No Java VM runs on this machine: every call into Java
// fails as a missing Java class does on the phone.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
			throw NoJavaVM(methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw NoJavaVM(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			throw NoJavaVM(fieldName);
		}
	}
}
