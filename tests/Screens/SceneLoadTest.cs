using System.Collections.Generic;
using ClientMV;
using Melvezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Screens
{
	[Collection("Engine")]
	public class SceneLoadTest
	{
		/// <summary>
		/// Registered with the scene name as its filter, so it gets only that scene's load
		/// messages.
		/// </summary>
		class Receiver
		{
			public readonly List<string> Got = new List<string>();

			[Handler]
			void On(MVSceneLoadModule.LoadStarted msg) => Got.Add("started " + msg.SceneName);

			[Handler]
			void On(MVSceneLoadModule.LoadCompleted msg) => Got.Add("completed " + msg.SceneName + " " + msg.Success);

		}

		class StateReceiver
		{
			/// <summary>
			/// Shares the Receiver's list, so the order of all three messages is kept in one place.
			/// </summary>
			public List<string> Got;

			[Handler]
			void On(MVStateModule.StateSwitchComplete msg) => Got.Add("switched " + msg.State);
		}

		// A screen asks MVStateModule for a state; its scene is loaded through MVSceneLoadModule (registered by the bootstrap)
		// on the frame loop: the old scene's objects go, the new scene (empty) becomes active, then StateSwitchComplete (from the load's callback) and LoadCompleted.
		[Fact]
		public void SwitchToStateLoadsItsSceneOnTheFrameLoop()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			Assert.NotNull(GameSystem.FindModule<MVSceneLoadModule>());
			// The start scene loads its sub-scenes (SoundScene, DebugInfo) through the same module first.
			for (int i = 0; i < 10; i++)
			{
				EngineLoop.Step();
			}
			Assert.Equal("DebugInfo", SceneManager.GetActiveScene().name);
			// Load messages are dispatched with the scene name as filter.
			var receiver = new Receiver();
			GameSystem.RegisterObject(receiver, "MainMenuScene");
			var stateReceiver = new StateReceiver { Got = receiver.Got };
			GameSystem.RegisterObject(stateReceiver);
			// An object of the old scene; it must be gone once the new scene is active.
			var oldSceneObject = new GameObject("StartSceneCanvas");

			new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
			// The dispatch starts the load at once, but the scene changes only as the loop steps.
			Assert.Equal(new[] { "started MainMenuScene" }, receiver.Got);
			Assert.Equal("DebugInfo", SceneManager.GetActiveScene().name);

			for (int i = 0; i < 5; i++)
			{
				EngineLoop.Step();
			}

			Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
			Assert.Equal(0, SceneManager.GetActiveScene().rootCount);
			// Compared with ==, since a destroyed Unity object compares equal to null.
			Assert.True(oldSceneObject == null);
			// The state switch is reported before the load completes.
			Assert.Equal(new[] { "started MainMenuScene", "switched MainMenu", "completed MainMenuScene True" }, receiver.Got);
			Assert.Equal(MVStateModule.State.MainMenu, GameSystem.FindModule<MVStateModule>().CurrentState);

			// Unregistered with the same filter it was registered with.
			GameSystem.UnregisterObject(receiver, "MainMenuScene");
			GameSystem.UnregisterObject(stateReceiver);
			EngineLoop.Quit();
		}
	}
}
