using System.Collections;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Framework
{
	[Collection("Engine")]
	public class ChoreSignalTest
	{
		// A chore waiting with WaitFor.Message sleeps until the message is dispatched: here the game's DPCModule
		// dispatches its delayed procedure call on a later frame, and the chore resumes then, with the message.
		[Fact]
		public void ChoreWaitingForMessageResumesWhenDispatched()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			GameSystem.RegisterModule(new DPCModule());
			EngineLoop.Step();

			bool called = false;
			bool calledWhenResumed = false;
			DPCModule.Dpc_Internal received = null;
			IEnumerator WaitForCall()
			{
				ChoreSignalMessage<DPCModule.Dpc_Internal> signal = WaitFor.Message<DPCModule.Dpc_Internal>();
				yield return signal;
				received = signal.Message;
				// Recording the flag at resume shows that the reserved action had run before the
				// chore went on.
				calledWhenResumed = called;
			}

			Chore chore = Chore.Execute(WaitForCall);
			DPCModule.Reserve(0.1f, () => called = true);
			EngineLoop.Step();
			// One frame is too short for the 0.1 s reservation, so the chore is still waiting.
			Assert.True(chore.IsExecuting);
			Assert.Null(received);

			// Gives the reservation frames enough to come due and the chore time to resume.
			for (int i = 0; i < 30; ++i)
			{
				EngineLoop.Step();
			}
			Assert.True(chore.IsDone);
			Assert.NotNull(received);
			Assert.True(calledWhenResumed);
			EngineLoop.Quit();
		}
	}
}
