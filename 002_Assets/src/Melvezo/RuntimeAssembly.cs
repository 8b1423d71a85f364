using Melvezo.Core;
using Melvezo.Core.Dlls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melvezo
{
	/// <summary> 게임 실행중에 스크립트를 수정하고 dll을 다시 생성할 수 있도록 도와주는 클래스 </summary>
	public class RuntimeAssembly
	{
		//------------------------------------------------------------
		//	Messages
		//------------------------------------------------------------
		/// <summary> 소스가 변경되었을 때보내는 메시지 </summary>
		public class SourceChanged : MessageBase
		{
			public string	Path;
		}

		/// <summary> RuntimeAssembly가 Reload 된 다음 보내는 메시지 </summary>
		public class Reloaded : MessageBase
		{
			public List<string> ChangedSources;
		}

		public bool IsInitialized { get; private set; }

		public DateTime MinInputModTime;

		public DllBuilderSetting Setting = new DllBuilderSetting();

		public AssemblyCatalog Catalog = new AssemblyCatalog();

		public Assembly Dll { get; private set; }

		private List<string> changedSources = new List<string>();

		/// <summary>
		/// Returns true at once when already initialized. A failed build leaves it uninitialized,
		/// so Initialize can be called again.
		/// </summary>
		public bool Initialize(DllBuilderSetting setting)
		{
			if ( IsInitialized ) return true;

			PrepareCatalog();
			PrepareBuilder(setting);
			if ( !Build(false) ) return false;

			var assembly = Load();
			// The catalog is parsed only when a different assembly was loaded, so the same one is
			// never parsed twice.
			if ( Dll != assembly )
			{
				Dll = assembly;

				Catalog.Parse(assembly);
			}

			InitializeSourceWatch();

			IsInitialized = true;
			return true;
		}

		public void Cleanup()
		{
			if ( !IsInitialized ) return;

			CleanupSourceWatch();

			Catalog.Clear();
			Dll = null;

			IsInitialized = false;
		}

		public bool Reload()
		{
			if ( !IsInitialized ) return false;

			if ( !Build(true) ) return false;

			var assembly = Load();
			// An unchanged assembly ends the reload without a message, and changedSources keeps
			// its paths for the next reload.
			if ( Dll == assembly ) return true;

			Dll = assembly;

			Catalog.Parse(assembly);

			// Modules are replaced before reinjection so the newly created instances are injected
			// too.
			ReplaceModules();
			Reinjection();

			var msg = new Reloaded();
			// The message carries the same list that is cleared right after dispatch, so a handler
			// must copy it to keep the paths.
			msg.ChangedSources = changedSources;
			msg.Dispatch();

			changedSources.Clear();

			return true;
		}

		[Handler(ChoreScheme.SingleReboot)]
		IEnumerator Handler(SourceChanged msg)
		{
			changedSources.Add(msg.Path);

			// 파일을 저장하는 시점에서 this를 실행하는 경우 '파일이 사용중이라서 열 수가 없다'는 오류가 발생할 수 있어서
			// 이벤트 받고 조금 쉬었다가 시작하도록 한다
			yield return WaitFor.Seconds(0.3f);

			Reload();
		}

		// ---------------------------------------------------------------
		//	Helpers
		// ---------------------------------------------------------------
		void PrepareCatalog()
		{
			Catalog.Add<IModule>();
			Catalog.Add<EntityBase>();

			// Outside the editor the catalog forwards to GameSystem.AssemblyCatalog.
			if ( !UnityEngine.Application.isEditor )
			{
				Catalog.Forward = GameSystem.AssemblyCatalog;
			}
		}

		/// <summary> Reloading 후 모듈 클래스가 변경되었다면 새로운 모듈로 등록시킨다 </summary>
		void ReplaceModules()
		{
			var implementedTypeInfo = Catalog.ImplementedTypes[typeof (IModule)];
			foreach ( var typeInfo in implementedTypeInfo )
			{
				var type = typeInfo.Value;

				// Only module types already registered under the same full name are swapped. The
				// old instance is unregistered before the new one is registered.
				var module = GameSystem.ModuleManager.Find(type.FullName);
				if ( module == null ) continue;

				GameSystem.UnregisterModule(module);

				module = Catalog.Create<IModule>(type.FullName);
				GameSystem.RegisterModule(module);
			}
		}

		/// <summary> Reloading 후 다시 인젝션을 해줘야할 객체들을 새로 인젝션한다 </summary>
		void Reinjection()
		{
			var modules = GameSystem.ModuleManager.Modules;
			for ( int i = 0; i < modules.Count; i++ )
			{
				var info = modules[i];
				GameSystem.TypeCatalog.Inject(info.Module);
			}
		}

		void PrepareBuilder(DllBuilderSetting setting)
		{
			Setting = setting;
		}

		bool Build(bool inMemory)
		{
			return false;
		}

		Assembly Load()
		{
			return null;
		}

		Assembly LoadAssemblyByBinary(string path)
		{
			var binary = File.ReadAllBytes(path);
			return Assembly.Load(binary);
		}

		void InitializeSourceWatch()
		{
		}

		void CleanupSourceWatch()
		{
		}
	}
}
