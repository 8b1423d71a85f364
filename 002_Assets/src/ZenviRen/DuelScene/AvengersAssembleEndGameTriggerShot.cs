/*
 * Queues one AvengersAssembleEndGameMessage at the trigger's StartTiming with the leader, its HP
 * change and a count, then lengthens the shot by the trigger's own duration.
 */
using ZenviRen.Data.DB;
using ZenviRen.Data;
using ZenviRen.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ZenviRen.DuelScene
{
	public class AvengersAssembleEndGameTriggerShot : TriggerShotBase
	{
		public AvengersAssembleEndGameTriggerShot(TriggerPresentationData trigger, SetLeaderHp setLeaderHp, Leader leader, int count) : base(trigger)
		{
			this.messages.Add(this.Timing["StartTiming"], new AvengersAssembleEndGameMessage
			{
				Trigger = trigger,
				SetLeaderHp = setLeaderHp,
				Leader = leader,
				Count = count
			});
			this.duration += base.Trigger.Duration;
		}
	}
}
