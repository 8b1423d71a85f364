using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
	[Collection("Engine")]
	public class DispatchOrderTest
	{
		public class Step : MessageBase
		{
		}

		/// <summary>
		/// Static so the modules' handlers can write to it. Each test clears it.
		/// </summary>
		private static readonly List<string> calls = new List<string>();

		public class LateModule : Module
		{
			[Handler(HandlerPriority.Late)]
			private void OnStep(Step msg)
			{
				calls.Add("late");
			}
		}

		public class EarlyModule : Module
		{
			[Handler(HandlerPriority.Early)]
			private void OnStep(Step msg)
			{
				calls.Add("early");
			}
		}

		// Handlers run by priority, not by the order they were registered in; a delegate given to RegisterHandler takes its
		// place among the [Handler] methods, a once-handler leaves after its first message, UnregisterHandler takes one out.
		[Fact]
		public void HandlersRunInPriorityOrder()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			calls.Clear();
			// Late is registered before Early, so a wrong order would show if registration order
			// decided.
			GameSystem.RegisterModule(new LateModule());
			GameSystem.RegisterModule(new EarlyModule());
			System.Action<Step> between = msg => calls.Add("between");
			// The last argument makes this a once-handler, so it runs only on the first dispatch.
			GameSystem.Dispatcher.RegisterHandler<Step>(msg => calls.Add("first"), null, HandlerPriority.VeryEarly, DispatchKind.Dispatch, true);
			GameSystem.Dispatcher.RegisterHandler(between, null, HandlerPriority.Default);

			new Step().Dispatch();
			GameSystem.Dispatcher.UnregisterHandler(between);
			new Step().Dispatch();

			// First dispatch: first, early, between, late. Second: the once-handler and the
			// unregistered delegate are gone.
			Assert.Equal(new[] { "first", "early", "between", "late", "early", "late" }, calls);
			GameSystem.Cleanup();
		}

		// A ModuleTag in the scene registers the module it names (found by type name), and takes it out again.
		[Fact]
		public void ModuleTagRegistersTheNamedModule()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			var tagged = new GameObject("Tagged");
			var child = new GameObject("Child");
			child.transform.SetParent(tagged.transform);
			// A full type name on a child of the tagged root, so Register looks below the root it
			// is given.
			child.AddComponent<ModuleTag>().ModuleName = typeof(EarlyModule).FullName;

			ModuleTag.Register(tagged.transform);
			Assert.NotNull(GameSystem.FindModule<EarlyModule>());
			calls.Clear();
			new Step().Dispatch();
			Assert.Equal(new[] { "early" }, calls);

			ModuleTag.Unregister(tagged.transform);
			Assert.Null(GameSystem.FindModule<EarlyModule>());
			Object.Destroy(tagged);
			GameSystem.Cleanup();
		}
	}
}
