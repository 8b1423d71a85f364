/*
 * Registers the module named by ModuleName with GameSystem at Default priority in Awake and
 * unregisters it on destroy; an empty name turns off both.
 */
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/View/ModuleSetup")]
	public partial class ModuleSetup : MonoBehaviour
	{
		private void Awake()
		{
			if (ModuleName.IsNullOrEmpty())
				return;
			
			// When registration is skipped here, OnDestroy still unregisters.
			if (GameSystem.IsInitialized == false)
			{
				Debug.LogError("ModuleSetup.Awake(): GameSystem not initialized.");
				return;
			}

			GameSystem.DynamicRegisterModule(ModuleName, ModulePriority.Default);
		}

		private void OnDestroy()
		{
			if (ModuleName.IsNullOrEmpty())
				return;
			
			GameSystem.DynamicUnregisterModule(ModuleName);
		}
	}
}
