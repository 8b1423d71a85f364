// Stands in for the Unity engine: UnityEngine.DisallowMultipleComponent, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class DisallowMultipleComponent : Attribute
	{

	}
}
