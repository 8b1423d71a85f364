/*
 * Modules that own a LocalStorage and write it either after a delay or at once. SaveAll and
 * SaveAllNow walk the registered modules and call Save or SaveNow on each StorageModule among
 * them. StorageModule<T> loads its storage when registered and debounces Save requests through
 * Update. It writes again whenever it is unregistered. An IOException during a write becomes a
 * SaveFailed message.
 */
using System.IO;
using UnityEngine;

namespace Melvezo
{
	public abstract class StorageModule : Module
	{
		//----------------------------------------------------------
		//	Messages
		//----------------------------------------------------------
		/// <summary> 저장 요청 </summary>
		public class SaveCall : MessageBase
		{
		}

		/// <summary> 저장 실패 </summary>
		public class SaveFailed : MessageBase
		{
			public string Text;
		}

		public abstract void Save();
		public abstract void SaveNow();

		protected StorageModule()
		{
		}

		public static void SaveAll()
		{
			for ( int i = 0; i < GameSystem.ModuleManager.Modules.Count; i++ )
			{
				var info = GameSystem.ModuleManager.Modules[i];
				var wagner = info.Module as StorageModule;
				if ( wagner != null )
				{
					wagner.Save();
				}
			}
		}

		public static void SaveAllNow()
		{
			for ( int i = 0; i < GameSystem.ModuleManager.Modules.Count; i++ )
			{
				var info = GameSystem.ModuleManager.Modules[i];
				var wagner = info.Module as StorageModule;
				if ( wagner != null )
				{
					wagner.SaveNow();
				}
			}
		}
	}

	public class StorageModule<T> : StorageModule
		where T : LocalStorage, new()
	{
		public const float		DEFAULT_SAVE_LINGER_TIME	= 3.0f;

		private bool			saveRequested;
		private float			saveRequestTime;

		public StorageModule()
		{
			Storage = new T();
			// Storage holds default data even before OnRegistered loads it.
			Storage.MakeDefault();
		}

		public T	Storage			{ get; private set; }
		public float SaveLingerTime	= DEFAULT_SAVE_LINGER_TIME;		// 마지막 저장 요청 이후 이만큼 지나면 실제로 저장을 수행한다.

		//------------------------------------------------------------
		//	Module overrides
		//------------------------------------------------------------
		public override void OnRegistered()
		{
			// A failed load falls back to the defaults.
			if ( !Storage.Load() )
			{
				Storage.MakeDefault();
			}
		}

		public override void Update()
		{
			// 마지막 저장 이후 일정 시간이 지나면 실제로 저장을 수행한다.
			if ( saveRequested && saveRequestTime + SaveLingerTime < Time.realtimeSinceStartup )
			{
				// Each Save pushes the deadline back. With the default 3 seconds, requests at 10 s
				// and 12 s of real time give one write once real time passes 15 s.
				// realtimeSinceStartup ignores Time.timeScale, so the delay runs even while the
				// game is paused.
				DoSave();
				saveRequested = false;
			}
		}

		public override void OnUnregistering()
		{
			// Writes even when no save is pending, so unregistering always saves.
			DoSave();
		}

		//----------------------------------------------------------
		//	Storage overrides
		//----------------------------------------------------------
		public override void Save()
		{
			saveRequested = true;
			saveRequestTime = Time.realtimeSinceStartup;
		}

		public override void SaveNow()
		{
			DoSave();
			// Clears any pending request so Update doesn't write the same data again.
			saveRequested = false;
		}

		//----------------------------------------------------------
		//	Message handlers
		//----------------------------------------------------------
		[Handler]
		void Handler(SaveCall msg)
		{
			Save();
		}
        
		//----------------------------------------------------------
		//	Helpers
		//----------------------------------------------------------
		private void DoSave()
		{
			try
			{
				// Only IOException becomes SaveFailed; any other exception leaves this method.
				Storage.Save();
			}
			catch ( IOException e )
			{
				var msg = new SaveFailed();
				msg.Text = e.Message;
				msg.Dispatch();
			}
		}
	}
}
