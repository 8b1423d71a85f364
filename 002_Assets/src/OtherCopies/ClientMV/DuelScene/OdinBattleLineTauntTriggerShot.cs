/*
 * Queues a start effect on the source and the Odin taunt message aimed at the leader target, both
 * at the current time. The shot then advances by the trigger duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class OdinBattleLineTauntTriggerShot : TriggerShotBase
	{
		public OdinBattleLineTauntTriggerShot(TriggerPresentationData trigger, Slot from, Leader leaderTarget) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect
			{
				Trigger = trigger,
				From = from
			});
			
			messages.Add(duration, new OdinBattleLineTauntTriggerMessage
			{
				From = from,
				LeaderTarget = leaderTarget,
				Trigger = trigger
			});

			duration += trigger.Duration;
		}
	}
}
