/*
 * Registers or unregisters a module named by a string: FindModuleType scans each loaded assembly
 * for a non-abstract IModule type whose full or short name matches, and the first hit wins.
 * DynamicRegisterModule creates it with its parameterless constructor and passes it to
 * RegisterModule, refusing a type that is already registered.
 */
using System;
using UnityEngine;

namespace Melvezo
{
	public static partial class GameSystem
	{
		/// <summary>
		/// 타입 이름(전체 이름 또는 이름)의 모듈을 만들어 등록합니다 (씬의 ModuleSetup, ModuleTag 가 씁니다).
		/// 그 타입의 모듈이 이미 있거나 타입을 찾지 못하면 false.
		/// </summary>
		public static bool DynamicRegisterModule(string typeName, ModulePriority priority = ModulePriority.Default)
		{
			Type type = FindModuleType(typeName);
			if (type == null)
			{
				Debug.LogError("GameSystem.DynamicRegisterModule(): No module type: " + typeName);
				return false;
			}

			if (ModuleManager.Find(type) != null)
			{
				return false;
			}

			RegisterModule((IModule)Activator.CreateInstance(type), priority);
			return true;
		}

		public static bool DynamicUnregisterModule(string typeName)
		{
			Type type = FindModuleType(typeName);
			return type != null && UnregisterModule(ModuleManager.Find(type));
		}

		private static Type FindModuleType(string typeName)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (System.Reflection.ReflectionTypeLoadException e)
				{
					// When some types fail to load, the loadable ones are still searched; the
					// failed entries are null, which the check below skips.
					types = e.Types;
				}

				foreach (Type type in types)
				{
					if (type != null && !type.IsAbstract && typeof(IModule).IsAssignableFrom(type) && (type.FullName == typeName || type.Name == typeName))
					{
						return type;
					}
				}
			}
			return null;
		}
	}
}
