using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// GameSystem, EngineLoop and the log callback are static. Tests in this collection run one at
	/// a time and apart from other collections, so no boot resets another test's state.
	/// </summary>
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection
	{
	}

	[Collection("Engine")]
	public class BootTest
	{
		/// <summary>
		/// Collects every log line (the condition text only) written during Cleanup, the boot and
		/// one engine step. The handler is removed in finally, so a boot that throws does not leave
		/// it attached to later tests.
		/// </summary>
		private static List<string> BootLogged(string bootstrapName)
		{
			var logged = new List<string>();
			Application.LogCallback record = (condition, stackTrace, type) => logged.Add(condition);
			Application.logMessageReceived += record;
			try
			{
				// Each boot starts from a cleared GameSystem, whatever an earlier test left.
				GameSystem.Cleanup();
				Host.Program.Boot(bootstrapName);
				// Only one engine step runs before the callers assert.
				EngineLoop.Step();
			}
			finally
			{
				Application.logMessageReceived -= record;
			}
			return logged;
		}

		// The first scene's object as the host makes it; InitialExecution finds ClientMVBootstrap from the product name,
		// and the bootstrap registers the first scene's modules that are in the build (the others are logged as missing).
		[Fact]
		public void BootReachesGameBootstrapAndRegistersItsModules()
		{
			List<string> logged = BootLogged(null);

			Assert.True(GameSystem.IsInitialized);
			Assert.IsType<InitialExecution>(GameSystem.CoroutineProcessor);
			Assert.Contains(typeof(ClientMVBootstrap), GameSystem.AssemblyCatalog.Find<IBootstrap>());
			foreach (string name in ClientMVBootstrap.StartModules)
			{
				Type type = typeof(ClientMVBootstrap).Assembly.GetType(name);
				// A start module name that is not an IModule type in the game's assembly must
				// appear as a logged line instead. EndsWith allows a prefix on that line.
				if (type == null || !typeof(IModule).IsAssignableFrom(type))
				{
					Assert.Contains(logged, line => line.EndsWith("No such module in the build: " + name));
					continue;
				}
				// FindModule is generic, so it is bound to the runtime type here and called as a
				// static method with no arguments.
				Assert.NotNull(typeof(GameSystem).GetMethod("FindModule").MakeGenericMethod(type).Invoke(null, null));
			}

			// Quit must undo the boot: nothing initialized and no modules left.
			EngineLoop.Quit();
			Assert.False(GameSystem.IsInitialized);
			Assert.Empty(GameSystem.ModuleManager.Modules);
		}

		// The options popup's quality toggles set the quality through GraphicsConfig; the graphics module that the boot
		// registers (with the [RegisterOnLoad] card image module it injects) applies it.
		[Fact]
		public void QualityChosenInTheOptionsIsApplied()
		{
			BootLogged(null);

			GraphicsConfig.SetConfigValue(GraphicsConfigModule.ConfigType.Quality, GraphicsConfigModule.QualityOption.LowQuality.ToString());
			Assert.Equal(30, Application.targetFrameRate);
			GraphicsConfig.SetConfigValue(GraphicsConfigModule.ConfigType.Quality, GraphicsConfigModule.QualityOption.HighQuality.ToString());
			Assert.Equal(60, Application.targetFrameRate);
			Assert.NotNull(GameSystem.FindModule<CardViewImageRenderModule>());
			EngineLoop.Quit();
		}

		[Fact]
		public void BootStopsWhenTheNamedBootstrapIsMissing()
		{
			List<string> logged = BootLogged("NoSuchBootstrap");

			Assert.False(GameSystem.IsInitialized);
			// The whole line must match, because only the condition text is recorded.
			Assert.Contains("InitialExecution.InitializeBootstrap(): No such Bootstrap class: NoSuchBootstrap", logged);
			EngineLoop.Quit();
		}
	}
}
