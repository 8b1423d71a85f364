/*
 * Keeps registered modules in a list sorted by ascending priority and drives them each frame. Add
 * inserts a module after entries of equal or lower priority and then calls OnRegistered; Remove
 * calls OnUnregistering before dropping it. Update, FixedUpdate and LastUpdate each walk a
 * snapshot of the list and send every call through Call, which skips entries removed during the
 * pass and logs exceptions instead of letting them escape. Cleanup warns about modules still
 * present unless aborting, then empties the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 등록된 모듈을 우선순위 순으로 가지고, 프레임마다 Update/FixedUpdate/LastUpdate 를 부릅니다.
	/// </summary>
	public class ModuleManager
	{
		public class ModuleInfo
		{
			public IModule Module;
			public int Priority;
		}

		public readonly List<ModuleInfo> Modules = new List<ModuleInfo>();

		public bool UseProfiler;

		/// <summary>
		/// 우선순위(낮은 쪽이 먼저) 자리에 넣고 OnRegistered() 를 부릅니다.
		/// </summary>
		public bool Add(IModule module, int priority)
		{
			if (Modules.Exists(info => info.Module == module))
			{
				Debug.LogError("ModuleManager.Add(): Already registered: " + module.GetType().FullName);
				return false;
			}

			var entry = new ModuleInfo();
			entry.Module = module;
			entry.Priority = priority;
			// Example: with priorities [0, 5, 5, 10], a new 5 finds index 2 and is inserted at 3,
			// after the existing 5s, so ties run in registration order. A priority below all
			// entries finds -1 and is inserted at 0.
			int index = Modules.FindLastIndex(info => info.Priority <= priority);
			Modules.Insert(index + 1, entry);

			module.OnRegistered();
			return true;
		}

		/// <summary>
		/// OnUnregistering() 을 부르고 뺍니다.
		/// </summary>
		public bool Remove(IModule module)
		{
			int index = Modules.FindIndex(info => info.Module == module);
			if (index < 0)
			{
				return false;
			}

			module.OnUnregistering();
			Modules.RemoveAll(info => info.Module == module);
			return true;
		}

		public T Find<T>() where T : class
		{
			for (int i = 0; i < Modules.Count; ++i)
			{
				// Returns the first match in priority order, including modules that derive from T
				// or implement it.
				var module = Modules[i].Module as T;
				if (module != null)
				{
					return module;
				}
			}
			return null;
		}

		public IModule Find(Type type)
		{
			for (int i = 0; i < Modules.Count; ++i)
			{
				if (type.IsInstanceOfType(Modules[i].Module))
				{
					return Modules[i].Module;
				}
			}
			return null;
		}

		public IModule Find(string typeFullName)
		{
			for (int i = 0; i < Modules.Count; ++i)
			{
				if (Modules[i].Module.GetType().FullName == typeFullName)
				{
					return Modules[i].Module;
				}
			}
			return null;
		}

		public void Update()
		{
			// ToArray takes a snapshot so a module can Add or Remove modules during its own update
			// without breaking this loop.
			foreach (ModuleInfo info in Modules.ToArray())
			{
				Call(info, m => m.Update());
			}
		}

		public void FixedUpdate()
		{
			foreach (ModuleInfo info in Modules.ToArray())
			{
				Call(info, m => m.FixedUpdate());
			}
		}

		public void LastUpdate()
		{
			foreach (ModuleInfo info in Modules.ToArray())
			{
				Call(info, m => m.LastUpdate());
			}
		}

		public void Cleanup(bool abort)
		{
			if (!abort)
			{
				for (int i = Modules.Count - 1; i >= 0; --i)
				{
					Debug.LogWarning("ModuleManager.Cleanup(): Module left: " + Modules[i].Module.GetType().FullName);
				}
			}
			Modules.Clear();
		}

		// 한 모듈의 예외가 다른 모듈의 갱신을 막지 않습니다. 도중에 해제된 모듈은 건너뜁니다.
		private void Call(ModuleInfo info, Action<IModule> action)
		{
			if (!Modules.Contains(info))
			{
				return;
			}

			try
			{
				action(info.Module);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
