// Stands in for the Unity engine: UnityEngine.LayerMask, a bit per layer; the built-in layer names are known.
namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>
		/// Only built-in layer names exist here; Unity also knows the project's own layer names.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			return System.Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			var mask = 0;
			foreach (var name in layerNames)
			{
				var layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
