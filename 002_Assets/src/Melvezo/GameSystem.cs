using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 메인 스레드의 프레임워크: 모듈, 메시지 디스패치, 주입, 카탈로그. InitialExecution/LastExecution 이 프레임마다 부릅니다.
	/// </summary>
	public static partial class GameSystem
	{
		public static bool IsInitialized { get; private set; }

		public static Dispatcher Dispatcher { get; private set; }

		public static DelayedMessageQueue DelayedMessageQueue { get; private set; }

		public static TypeCatalog TypeCatalog { get; private set; }

		public static ModuleManager ModuleManager { get; private set; }

		public static AssemblyCatalog AssemblyCatalog { get; private set; }

		public static MessageSerializer MessageSerializer { get; private set; }

		public static Watcher Watcher { get; private set; }

		public static Logger Logger { get; private set; }

		/// <summary>
		/// IEnumerator 핸들러 등 코루틴을 돌려 줄 MonoBehaviour. (InitialExecution)
		/// </summary>
		public static MonoBehaviour CoroutineProcessor { get; set; }

		public static void Initialize()
		{
			if (IsInitialized)
			{
				return;
			}

			Dispatcher = new Dispatcher();
			Dispatcher.Initialize();
			DelayedMessageQueue = new DelayedMessageQueue();
			TypeCatalog = new TypeCatalog();
			TypeCatalog.Initialize(Dispatcher);
			ModuleManager = new ModuleManager();
			AssemblyCatalog = new AssemblyCatalog();
			MessageSerializer = new MessageSerializer();
			Watcher = new Watcher();
			Logger = new Logger();
			Logger.Initialize();
			InitializeParts();
			InitializeCord();

			IsInitialized = true;
		}

		public static void Cleanup()
		{
			if (!IsInitialized)
			{
				return;
			}

			CleanupCord();
			CleanupParts();
			CleanupChoreParts();
			ModuleManager.Cleanup(false);
			sceneObjects.Clear();
			DelayedMessageQueue.Clear();
			TypeCatalog.Cleanup();
			Dispatcher.Cleanup();
			AssemblyCatalog.Clear();
			Logger.Cleanup();
			CoroutineProcessor = null;

			IsInitialized = false;
		}

		// 다른 파일의 GameSystem 부분(Config 등)이 빌드에 있으면 그 초기화와 정리.
		static partial void InitializeParts();

		static partial void CleanupParts();

		static partial void CleanupChoreParts();

		#region Module

		public static void RegisterModule(IModule module, ModulePriority priority = ModulePriority.Default)
		{
			RegisterModule(module, (int)priority);
		}

		// 모듈마다 [SceneObject] 를 채운 도우미 (해제할 때 비웁니다)
		private static readonly Dictionary<IModule, IxmeZa.InjectionHelper> sceneObjects = new Dictionary<IModule, IxmeZa.InjectionHelper>();

		/// <summary>
		/// 타입으로 찾을 수 있게 등록하고, [Injection] 과 [SceneObject] 를 채우고, [Handler] 를 등록한 뒤 OnRegistered() 를 부릅니다.
		/// </summary>
		public static void RegisterModule(IModule module, int priority)
		{
			TypeCatalog.Register(module);
			TypeCatalog.Inject(module);
			var injection = new IxmeZa.InjectionHelper();
			injection.Fill((object)module);
			sceneObjects[module] = injection;
			Dispatcher.RegisterMethods(module);
			if (!ModuleManager.Add(module, priority))
			{
				Dispatcher.UnregisterMethods(module);
				ClearSceneObjects(module);
				TypeCatalog.Uninject(module);
				TypeCatalog.Unregister(module);
			}
		}

		private static void ClearSceneObjects(IModule module)
		{
			IxmeZa.InjectionHelper injection;
			if (sceneObjects.TryGetValue(module, out injection))
			{
				sceneObjects.Remove(module);
				injection.Clear((object)module);
			}
		}

		public static bool UnregisterModule(IModule module)
		{
			if (module == null || !ModuleManager.Remove(module))
			{
				return false;
			}

			Dispatcher.UnregisterMethods(module);
			ClearSceneObjects(module);
			TypeCatalog.Uninject(module);
			TypeCatalog.Unregister(module);
			return true;
		}

		public static bool UnregisterModule<T>() where T : class, IModule
		{
			return UnregisterModule(FindModule<T>());
		}

		/// <summary>
		/// 나중에 등록된 모듈부터 해제합니다.
		/// </summary>
		public static void UnregisterAllModules()
		{
			for (int i = ModuleManager.Modules.Count - 1; i >= 0; --i)
			{
				if (i < ModuleManager.Modules.Count)
				{
					UnregisterModule(ModuleManager.Modules[i].Module);
				}
			}
		}

		public static T FindModule<T>() where T : class
		{
			// Initialize 전(데이터만 먼저 읽을 때)에는 등록된 모듈이 없습니다.
			return ModuleManager == null ? null : ModuleManager.Find<T>();
		}

		#endregion

		#region Object

		/// <summary>
		/// 모듈이 아닌 객체: [Injection] 과 [SceneObject] 를 채우고 [Handler] 를 등록합니다.
		/// </summary>
		public static void RegisterObject(object obj, object overrideFilter = null)
		{
			TypeCatalog.Inject(obj);
			new IxmeZa.InjectionHelper().Fill(obj);
			Dispatcher.RegisterMethods(obj, overrideFilter);
		}

		public static void UnregisterObject(object obj, object overrideFilter = null)
		{
			Dispatcher.UnregisterMethods(obj, overrideFilter);
			TypeCatalog.Uninject(obj);
		}

		public static void Inject(object obj)
		{
			TypeCatalog.Inject(obj);
		}

		public static void Uninject(object obj)
		{
			TypeCatalog.Uninject(obj);
		}

		#endregion

		#region Message

		public static bool Dispatch(MessageBase msg, object filter = null)
		{
			// Initialize 전에는 받을 곳이 없습니다.
			return Dispatcher == null ? false : Dispatcher.Dispatch(null, msg, filter);
		}

		/// <summary>
		/// time 초 뒤의 Update 에서 디스패치합니다.
		/// </summary>
		public static void DelayedDispatch(float time, MessageBase msg, object filter = null)
		{
			DelayedMessageQueue.EnqueueDispatch(time, null, msg, filter);
		}

		/// <summary>
		/// 다음 Update 에서 디스패치합니다. 다른 스레드의 작업이 끝난 것을 메인 루프에 알릴 때 씁니다.
		/// </summary>
		public static void EnqueueDispatch(MessageBase msg, object filter = null)
		{
			DelayedMessageQueue.EnqueueDispatch(0, null, msg, filter);
		}

		#endregion

		#region Frame (InitialExecution, LastExecution)

		public static void BeginFixedUpdate()
		{
			ModuleManager.FixedUpdate();
			FixedUpdateParts();
		}

		public static void EndFixedUpdate()
		{
			EndFixedUpdateParts();
		}

		public static void Update()
		{
			DelayedMessageQueue.DispatchAll(Dispatcher);
			UpdateCord();
			UpdateParts();
			ModuleManager.Update();
		}

		public static void LastUpdate()
		{
			ModuleManager.LastUpdate();
		}

		/// <summary>
		/// ILateUpdate 엔티티들을 LateUpdatePriority 순으로.
		/// </summary>
		public static void LateUpdate()
		{
			List<ILateUpdate> list = EntitySystem.GetList<ILateUpdate>();
			if (list == null || list.Count == 0)
			{
				return;
			}

			var sorted = new List<ILateUpdate>(list);
			sorted.Sort((a, b) => a.LateUpdatePriority - b.LateUpdatePriority);
			for (int i = 0; i < sorted.Count; ++i)
			{
				sorted[i].LateUpdate();
			}
		}

		public static void EndFrame()
		{
			EndFrameParts();
			FlushLateDestroyed();
		}

		public static void OnDisplaying()
		{
			OnDisplayingParts();
		}

		// 다른 파일의 GameSystem 부분(Chore 스케줄러 등)이 빌드에 있으면 그 프레임 단계.
		static partial void FixedUpdateParts();

		static partial void EndFixedUpdateParts();

		static partial void UpdateParts();

		static partial void EndFrameParts();

		static partial void OnDisplayingParts();

		#endregion
	}
}
