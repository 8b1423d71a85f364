/*
 * Leader skill shot that effect-blinks the target slots while UltronLeaderSkillTriggerMessage runs
 * for the leader and those slots. Both start at the current time, and the running time then grows
 * by trigger.Duration.
 */
using ClientMV.Data;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class UltronLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public UltronLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets)
            : base(trigger, leader)
        {
            messages.Add(duration, new TriggerStartEffect() { Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new UltronLeaderSkillTriggerMessage() { Trigger = trigger, Leader = leader, Targets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
