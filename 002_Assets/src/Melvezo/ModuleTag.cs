/*
 * Recursively registers or unregisters the modules named by ModuleTag components across a
 * Transform hierarchy.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/View/ModuleTag")]
	public partial class ModuleTag : MonoBehaviour
	{
		/// <summary>
		/// Parents are registered before their children; untagged or unnamed nodes are passed over,
		/// but their children are still visited.
		/// </summary>
		public static void Register(Transform tr)
		{
			ModuleTag mo = tr.GetComponent<ModuleTag>();

			if (mo != null && mo.ModuleName.IsNullOrEmpty() == false)
			{
				GameSystem.DynamicRegisterModule(mo.ModuleName, ModulePriority.Default);
			}

			for (int i = 0; i < tr.childCount; ++i)
			{
				Register(tr.GetChild(i));
			}
		}

		public static void Unregister(Transform tr)
		{
			// Children are unregistered first, the reverse of the order Register uses.
			for (int i = 0; i < tr.childCount; ++i)
			{
				Unregister(tr.GetChild(i));
			}

			ModuleTag mo = tr.GetComponent<ModuleTag>();

			if (mo != null && mo.ModuleName.IsNullOrEmpty() == false)
			{
				GameSystem.DynamicUnregisterModule(mo.ModuleName);
			}
		}
	}
}
