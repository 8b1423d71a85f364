// Stands in for the Unity engine: UnityEngine.DrivenTransformProperties, the RectTransform values a component drives.
using System;

namespace UnityEngine
{
	[Flags]
	public enum DrivenTransformProperties
	{
		None = 0,
		All = -1,
		Rotation = 4096,
	}
}
