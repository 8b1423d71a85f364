// Stands in for Unity's Android JNI bridge: AndroidJavaObject, a C# handle on a Java object.
// No Java VM runs on this machine: the handle keeps the Java class name, and every call
// into Java fails as a missing Java class does on the phone.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			throw NoJavaVM(methodName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw NoJavaVM(methodName);
		}

		public T Get<T>(string fieldName)
		{
			throw NoJavaVM(fieldName);
		}

		public void Dispose()
		{
		}

		protected Exception NoJavaVM(string member)
		{
			return new InvalidOperationException("Java " + className + "." + member + " cannot be reached: there is no Android Java VM here");
		}
	}
}
