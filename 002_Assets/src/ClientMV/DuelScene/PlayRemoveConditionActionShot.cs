/*
 * Queues a RemoveConditionPresentationMessage at the shot's current offset, then lengthens the
 * shot by shotDuration, which defaults to zero.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class PlayRemoveConditionActionShot : TriggerShotBase
	{
		public PlayRemoveConditionActionShot(ConditionTriggerExecution cte, float shotDuration = 0f)
		{
			messages.Add(duration,
				new RemoveConditionPresentationMessage()
				{
					ConditionTriggerExecution = cte
				});

			duration += shotDuration;
		}
	}
}
