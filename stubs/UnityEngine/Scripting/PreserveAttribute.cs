// Stands in for the Unity engine: UnityEngine.Scripting.PreserveAttribute, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine.Scripting
{
	[AttributeUsage(AttributeTargets.All)]
	public class PreserveAttribute : Attribute
	{

	}
}
