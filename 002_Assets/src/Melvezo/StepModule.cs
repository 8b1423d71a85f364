/*
 * A module that runs one pass through PreStep, PeriStep and PostStep and then unregisters itself.
 * Each step has Enter, Update and Exit hooks. An Update hook returning false keeps the module in
 * that step until the next frame, while true moves to the next step within the same frame.
 * FixedUpdate and LastUpdate do nothing.
 */
namespace Melvezo
{
	public class StepModule : IModule
	{
		public enum Step : int
		{
			Unregistered,		// 등록되지 않음, or 등록해제 되었음
			PreStep,			// 단계 진입 전
			PeriStep,			// 단계 진행 중
			PostStep,			// 단계 완료 후
		}

		public Step CurrentStep;
		
		public StepModule()
		{
		}

		//------------------------------------------------------------
		//	IModule members
		//------------------------------------------------------------
		void IModule.Update()
		{
			// Unregistered also serves as the start state, so the first Update enters PreStep.
			if ( CurrentStep == Step.Unregistered )
			{
				CurrentStep = Step.PreStep;
				PreStep_Enter();
			}

			// With the default hooks, which all return true, a single Update runs every Enter,
			// Update and Exit and then unregisters the module.
			while ( true )
			{
				switch ( CurrentStep )
				{
				case Step.PreStep:
					if ( !PreStep_Update() ) return;
					PreStep_Exit();
					CurrentStep = Step.PeriStep;
					PeriStep_Enter();
					break;

				case Step.PeriStep:
					if ( !PeriStep_Update() ) return;
					PeriStep_Exit();
					CurrentStep = Step.PostStep;
					PostStep_Enter();
					break;

				case Step.PostStep:
					if ( !PostStep_Update() ) return;
					PostStep_Exit();
					// The reset means that if the module is registered again, it starts over from
					// PreStep.
					CurrentStep = Step.Unregistered;
					GameSystem.UnregisterModule(this);
					return;
				}
			}
		}

		void IModule.FixedUpdate() { }
		void IModule.LastUpdate() { }

		public virtual void OnRegistered() { }
		public virtual void OnUnregistering() { }

		protected virtual void PreStep_Enter() { }
		protected virtual bool PreStep_Update() { return true; }
		protected virtual void PreStep_Exit() { }

		protected virtual void PeriStep_Enter() { }
		protected virtual bool PeriStep_Update() { return true; }
		protected virtual void PeriStep_Exit() { }

		protected virtual void PostStep_Enter() { }
		protected virtual bool PostStep_Update() { return true; }
		protected virtual void PostStep_Exit() { }
	}
}
