// Stands in for Unity's Android JNI bridge: AndroidJavaProxy, a C# object implementing a Java
// listener interface. The Java side (here an SDK stand-in) calls Invoke with the Java method
// name and arguments, and the proxy runs its C# method of that name, public or private.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface)
		{
			this.javaInterface = javaInterface;
		}

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (method.Name == methodName && method.GetParameters().Length == args.Length)
					return (AndroidJavaObject)method.Invoke(this, args);
			}
			throw new MissingMethodException(GetType().FullName + " has no method " + methodName + " with " + args.Length + " arguments for " + javaInterface);
		}
	}
}
