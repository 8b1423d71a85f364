// The engine's part of the start: builds the first scene's object and runs the frame loop on the Unity stand-in.
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public static class Program
	{
		// The player settings: the product name the game's code implies (namespace ClientMV: InitialExecution looks for "ClientMVBootstrap").
		public const string ProductName = "ClientMV";
		public const string FirstScene = "StartScene";

		// Usage: host [--frames N] [--bootstrap TypeName]
		public static int Main(string[] args)
		{
			int frames = 600;
			string bootstrapName = null;
			// Arguments are read in pairs, so a lone last argument is ignored. A non-number after
			// --frames makes int.Parse throw.
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--frames":
						frames = int.Parse(args[i + 1]);
						break;
					case "--bootstrap":
						bootstrapName = args[i + 1];
						break;
					default:
						Console.Error.WriteLine("usage: host [--frames N] [--bootstrap TypeName]");
						return 2;
				}
			}

			Console.WriteLine("host: " + ProductName + ", first scene " + FirstScene + ", up to " + frames + " frames");
			Boot(bootstrapName);
			int ran = EngineLoop.Run(frames);
			Console.WriteLine("host: ran " + ran + " frames" + (EngineLoop.QuitRequested ? " (quit)" : string.Empty));
			return 0;
		}

		// The first scene as Unity loads it: the object with InitialExecution and LastExecution, its fields set, then Awake.
		// buildConfig: another build's config (a test's own server list, a debug build); by default the release build's.
		public static GameObject Boot(string bootstrapName, ConfigAsset buildConfig = null)
		{
			// The game is made for phones (its server list, sign-in, billing and push are the phone's): the host runs as Android.
			EngineLoop.Start(ProductName, FirstScene, RuntimePlatform.Android);
			// These orders are set before MakeFirstScene adds the components they apply to.
			EngineLoop.ExecutionOrder[typeof(InitialExecution)] = InitialExecution.SCRIPT_EXE_ORDER;
			EngineLoop.ExecutionOrder[typeof(LastExecution)] = LastExecution.SCRIPT_EXE_ORDER;
			// This is kept so that reloading the first scene uses the same bootstrap name.
			firstSceneBootstrapName = bootstrapName;
			GiveBuildConfig(buildConfig);
			// Removing before adding keeps exactly one handler, even when Boot runs more than
			// once.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
			return MakeFirstScene(bootstrapName);
		}

		private static string firstSceneBootstrapName;

		// The build's config as Unity loads it (Config.LoadBuildConfig, when GameSystem starts: the ConfigAsset at Resources
		// path SUF/BuildConfig), there before the first scene.
		public static void GiveBuildConfig(ConfigAsset buildConfig = null)
		{
			// A null buildConfig puts the release build's config in place.
			Resources.Folder[Config.BUILD_CONFIG_RESOURCE_PATH] = buildConfig ?? BuildConfig();
		}

		// The release build's keys that the game's code reads with no default. Its items are Overload ones (KeyValue's own),
		// which Config.Load lets replace a key set before. The server list's address is no build key: the setting ServerListAddress points
		// the start at the server list on this machine.
		public static ConfigAsset BuildConfig()
		{
			var config = ScriptableObject.CreateInstance<ConfigAsset>();
			// the server kind: FeatureMatrixData's column (FeatureMatrix.DefaultServer), no Dev/Master-only branches
			config.Add("FeatureMatrix", "Release");
			// duels take Data/BattleConfig's rules by duel type (BattleConfigFactory)
			config.Add("UseBattleConfig", "True");
			// no battle test mode: a PvE stage plays its scenario, no duel gets DisableKO (DuelFactory.StartDuel)
			config.Add("BattleTestMode", "False");
			return config;
		}

		// Loading the first scene again (IxmeZa.RestartManager.Restart: SceneManager.LoadScene(0)) makes its objects again, as Unity does.
		private static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			if (scene.name == FirstScene)
			{
				MakeFirstScene(firstSceneBootstrapName);
			}
		}

		private static GameObject MakeFirstScene(string bootstrapName)
		{
			// The one object of the start scene that StartSceneModule needs to register: the loading text it writes to.
			var infoPanel = new GameObject("InfoPanel");
			new GameObject("InfoText", typeof(UnityEngine.UI.Text)).transform.SetParent(infoPanel.transform);

			var execution = new GameObject("InitialExecution");
			// The object stays inactive while its components are added, so Awake runs only at
			// SetActive(true), after BootstrapName is set.
			execution.SetActive(false);
			execution.AddComponent<LastExecution>();
			execution.AddComponent<InitialExecution>().BootstrapName = bootstrapName;
			// The framework runs the game's modules and chores from this object, so it outlives the scenes loaded after the first.
			UnityEngine.Object.DontDestroyOnLoad(execution);
			execution.SetActive(true);
			return execution;
		}
	}
}
