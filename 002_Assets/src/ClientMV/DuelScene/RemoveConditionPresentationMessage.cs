/*
 * Carries a condition trigger execution to ConditionPresentationModule's removal handler.
 */
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class RemoveConditionPresentationMessage : PresentationMessageBase
	{
		public ConditionTriggerExecution ConditionTriggerExecution;
	}
}
