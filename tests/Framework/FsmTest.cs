using System.Collections.Generic;
using ClientMV.UI;
using Melvezo;
using Xunit;

namespace Tests.Framework
{
	[Collection("Engine")]
	public class FsmTest
	{
		// A slot module as UserSlotInputModule writes one: [FSM] methods named after the state they belong to.
		public class SlotModule : Module
		{
			public enum SlotEventState
			{
				Default,
				Pushed,
			}

			public readonly FSM<SlotEventState> Fsm = new FSM<SlotEventState>();
			public readonly List<string> Calls = new List<string>();

			public override void OnRegistered()
			{
				// Setting up enters Default, which runs Default(BeginState): the first "begin
				// Default".
				Fsm.Setup(this, SlotEventState.Default);
			}

			/// <summary>
			/// Only messages carrying the slot filter reach these methods.
			/// </summary>
			[FSM, Handler(MVUIInputModule.SLOT_FILTER)]
			void Default(BeginState e)
			{
				Calls.Add("begin Default");
			}

			[FSM, Handler(MVUIInputModule.SLOT_FILTER)]
			void Default(MVUIInputModule.MVUIDown msg)
			{
				Calls.Add("down");
				Fsm.SwitchTo(SlotEventState.Pushed);
			}

			[FSM, Handler(MVUIInputModule.SLOT_FILTER)]
			void Pushed(MVUIInputModule.MVUIUp msg)
			{
				Calls.Add("up");
				Fsm.SwitchTo(SlotEventState.Default);
			}
		}

		// Input reaches the game's MVUIInputModule, which dispatches MVUIDown/MVUIUp to the slot filter; each reaches the
		// FSM method of the current state only, and the switch it asks for runs EndState/BeginState.
		[Fact]
		public void MessageSwitchesStateAsItsMethodSays()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			GameSystem.RegisterModule(new MVUIInputModule());
			var slot = new SlotModule();
			GameSystem.RegisterModule(slot);

			// An up while in Default has no Default method, so it is dropped and the state stays.
			GameSystem.Dispatch(new MVUIMessage.AssistUp { Filter = MVUIInputModule.SLOT_FILTER });
			Assert.Equal(SlotModule.SlotEventState.Default, slot.Fsm.CurrentState);

			GameSystem.Dispatch(new MVUIMessage.AssistDown { Filter = MVUIInputModule.SLOT_FILTER });
			Assert.Equal(SlotModule.SlotEventState.Pushed, slot.Fsm.CurrentState);
			// A second down while Pushed has no Pushed method, so Calls gets no second "down".
			GameSystem.Dispatch(new MVUIMessage.AssistDown { Filter = MVUIInputModule.SLOT_FILTER });

			GameSystem.Dispatch(new MVUIMessage.AssistUp { Filter = MVUIInputModule.SLOT_FILTER });
			Assert.Equal(SlotModule.SlotEventState.Default, slot.Fsm.CurrentState);
			// There is no "begin Pushed", because no Pushed(BeginState) method exists.
			Assert.Equal(new[] { "begin Default", "down", "up", "begin Default" }, slot.Calls);
			GameSystem.Cleanup();
		}
	}
}
