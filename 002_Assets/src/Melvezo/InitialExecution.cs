/*
 * Starts and drives the game framework from two Unity components that sit on one GameObject.
 * InitialExecution finds a bootstrap type, creates it, and has it set up the system, environment,
 * assembly catalog, serializer, watchers and modules. It then forwards Unity lifecycle callbacks
 * to GameSystem as messages and opens each frame's fixed-update and update phases. LastExecution
 * closes those phases and signals the end of each frame. On quit, the bootstrap's end hook runs,
 * then modules, entities and the system are cleaned up in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

// ReSharper disable ConvertClosureToMethodGroup
namespace Melvezo
{
	[AddComponentMenu("SUF/InitialExecution")]
	[RequireComponent(typeof(LastExecution))]
	public class InitialExecution : MonoBehaviour
	{
		public const int SCRIPT_EXE_ORDER = -1000;

		public static bool IsWorking;

		public bool PrintBootTime = true;

		public string BootstrapName;

		private float awakingTime;

		private IBootstrap bootstrap;


		#region AssemblyCatalog

		public static void AddDefaultAssemblyEntry(AssemblyCatalog catalog)
		{
			catalog.Add<IBootstrap>();
			catalog.Add<IModule>();
			catalog.Add<EntityBase>();
			catalog.AddAttribute<DevVariableGroupAttribute>();
			catalog.AddAttribute<RegisterOnLoadAttribute>();
			catalog.Add<ITagSerializeRoutine>();
			catalog.Add<ITagProtocol>();
		}

		#endregion


		#region Message

		public class Awaked : MessageBase
		{
		}

		public class Started : MessageBase
		{
		}

		public class Paused : MessageBase
		{
			public bool Pause;
		}

		public class Focused : MessageBase
		{
			public bool Focus;
		}

		public class Quitting : MessageBase
		{
		}

		public class EditorQuitting : MessageBase
		{
		}

		#endregion


		#region Unity GameObject Lifecycle

		/// <summary>
		/// IsWorking is set before any check, so it stays true even if a later step fails.
		/// </summary>
		private void Awake()
		{
			PrintDebugMode();

			IsWorking = true;
			awakingTime = TimeEx.RealtimeSinceStartup;

			// If the LastExecution component or the bootstrap is missing, Awake logs and returns.
			// No later step runs and Awaked is never dispatched.
			if (!InitializeExecution())
			{
				return;
			}

			if (!InitializeBootstrap())
			{
				return;
			}

			InitializeSystem();
			InitializeEnvironment();
			InitializeAssemblyCatalog();
			InitializeMessageSerializer();
			InitializeWatcher();
			InitializeFirstAwake();
			InitializeModule();

			GameSystem.Dispatch(new Awaked());

			if (PrintBootTime)
			{
				Debug.LogFormat("InitialExecution.Awake(): {0}, {1:F3}s Elapsed", UnityPlatform.Backend, TimeEx.RealtimeSinceStartup - awakingTime);
			}
		}

		private void Start()
		{
			GameSystem.Dispatch(new Started());
		}

		private void FixedUpdate()
		{
			GameSystem.BeginFixedUpdate();
		}

		private void Update()
		{
			GameSystem.Update();
		}

		private void OnApplicationPause(bool pause)
		{
			GameSystem.Dispatch(new Paused { Pause = pause });
		}

		private void OnApplicationFocus(bool focus)
		{
			GameSystem.Dispatch(new Focused { Focus = focus });
		}

		private void OnApplicationQuit()
		{
			GameSystem.Dispatch(new Quitting());

			// The bootstrap is null here when Awake stopped before creating it.
			if (bootstrap != null)
			{
				bootstrap.EndHook();
			}

			// Modules are unregistered before entities are cleaned up, and GameSystem is cleaned
			// up last.
			GameSystem.UnregisterAllModules();
			EntitySystem.Cleanup(true);
			GameSystem.Cleanup();
			IsWorking = false;
		}

		#endregion


		#region Method

		private void PrintDebugMode()
		{
			if (FrameworkOption.DebugMode)
			{
				Debug.Log("SUF_DEBUG defined.");
			}
		}

		private bool InitializeExecution()
		{
			var execution = GetComponent<LastExecution>();
			if (execution == null)
			{
				Debug.LogError("InitialExecution.InitializeExecution(): There is No LastExecution");
				return false;
			}

			return true;
		}

		private bool InitializeBootstrap()
		{
			var handleable = UnityAssembly.Script;
			var typeName = BootstrapName;

			if (typeName.IsNullOrEmpty())
			{
				// With no name set, spaces are stripped from the product name, so "My Game"
				// becomes "MyGameBootstrap".
				typeName = Application.productName.Replace(" ", string.Empty) + "Bootstrap";
			}

			var type = handleable.GetType(typeName);
			if (type == null)
			{
				if (BootstrapName.IsNullOrEmpty())
				{
					Debug.LogError("InitialExecution.InitializeBootstrap(): Can't find default bootstrap: " + typeName);
				}
				else
				{
					Debug.LogError("InitialExecution.InitializeBootstrap(): No such Bootstrap class: " + typeName);
				}

				return false;
			}

			// The "as" cast yields null when the found type does not implement IBootstrap, and
			// that case is reported as a failure to create.
			bootstrap = Activator.CreateInstance(type) as IBootstrap;
			if (bootstrap == null)
			{
				Debug.LogError("InitialExecution.InitializeBootstrap(): Failed to create: " + type.Name);
				return false;
			}

			bootstrap.BeginHook();

			return true;
		}

		private void InitializeSystem()
		{
			bootstrap.InitializeSystem();
			// GameSystem runs its coroutines on this component.
			GameSystem.CoroutineProcessor = this;
		}

		private void InitializeEnvironment()
		{
			bootstrap.InitializeEnvironment();
		}

		private void InitializeAssemblyCatalog()
		{
			// The bootstrap's entries are added first, then the default ones, and only then is the
			// script assembly parsed.
			bootstrap.InitializeAssemblyCatalog(GameSystem.AssemblyCatalog);
			AddDefaultAssemblyEntry(GameSystem.AssemblyCatalog);
			GameSystem.AssemblyCatalog.Parse(UnityAssembly.Script);
		}

		private void InitializeMessageSerializer()
		{
			bootstrap.InitializeSerializer(GameSystem.MessageSerializer);
		}

		private void InitializeWatcher()
		{
			bootstrap.InitializeWatcher();
		}

		private void InitializeFirstAwake()
		{
			var awakables = FindObjectsOfType(typeof(MonoBehaviour)).SelectCastable<IFirstAwake>().ToList();
			// Sorts by ascending priority, so a hook with priority -2 runs before one with
			// priority 5.
			awakables.Sort((a, b) => a.FirstAwakePriority - b.FirstAwakePriority);

			for (var i = 0; i < awakables.Count; ++i)
			{
				awakables[i].FirstAwake();
			}
		}

		private void InitializeModule()
		{
			bootstrap.InitializeModule();
		}

		#endregion

	}

	/// <summary>
	/// Pairs with InitialExecution to close each frame phase that InitialExecution opens.
	/// </summary>
	[AddComponentMenu("SUF/LastExecution")]
	public class LastExecution : MonoBehaviour
	{
		public const int SCRIPT_EXE_ORDER = 1000;

		private void Awake()
		{
			StartCoroutine(ExecutionInEndOfFrame());
		}

		private void FixedUpdate()
		{
			GameSystem.EndFixedUpdate();
		}

		private void Update()
		{
			GameSystem.LastUpdate();
		}

		/// <summary>
		/// EndFrame is called after LateUpdate, so it follows all of this frame's update work.
		/// </summary>
		private void LateUpdate()
		{
			GameSystem.LateUpdate();
			GameSystem.EndFrame();
		}

		/// <summary>
		/// The loop never ends, so it runs for as long as the component is alive. A single
		/// WaitForEndOfFrame instance is reused, and OnDisplaying is called once per frame after
		/// that wait.
		/// </summary>
		private System.Collections.IEnumerator ExecutionInEndOfFrame()
		{
			var endOfFrame = new WaitForEndOfFrame();
			while (true)
			{
				yield return endOfFrame;
				GameSystem.OnDisplaying();
			}
			// ReSharper disable once IteratorNeverReturns
		}
	}

	/// <summary>
	/// The JetBrains annotation tells code analysis that the marked member is assigned implicitly,
	/// so it is not flagged as unused.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	[JetBrains.Annotations.MeansImplicitUse(JetBrains.Annotations.ImplicitUseKindFlags.Assign)]
	public class AssetAttribute : Attribute
	{
		public string Path;
		public bool Instancing;

		public AssetAttribute(string path)
		{
			Path = path;
		}
	}
}
