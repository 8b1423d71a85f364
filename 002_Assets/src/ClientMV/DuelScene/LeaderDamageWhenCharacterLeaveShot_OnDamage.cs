/*
 * Builds a shot that schedules one leader-damage message, from a slot to a leader, at the current
 * duration. It then moves the duration on by the trigger's own Duration.
 */
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class LeaderDamageWhenCharacterLeaveShot_OnDamage : TriggerShotBase
    {
        public LeaderDamageWhenCharacterLeaveShot_OnDamage(TriggerPresentationData trigger, Slot from, Leader target) : base(trigger)
        {
            messages.Add(duration, new LeaderDamageWhenCharacterLeaveMessage_OnDamage
            {
                Trigger = trigger,
                From = from,
                Leader = target
            });
            duration += trigger.Duration;
        }
    }
}
