// Stands in for the Unity engine: UnityEngine.SerializeField, an inspector/editor marker that does nothing at run time.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum)]
	public class SerializeField : Attribute
	{

	}
}
