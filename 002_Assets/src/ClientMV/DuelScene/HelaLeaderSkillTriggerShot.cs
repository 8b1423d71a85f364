/*
 * Leader skill shot that queues HelaLeaderSkillTriggerMessage for the casting leader and the
 * target leaders at the current time. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class HelaLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public HelaLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Leader> targets)
            : base(trigger, leader)
        {
            messages.Add(duration, new HelaLeaderSkillTriggerMessage() { Leader = leader, Trigger = trigger, LeaderTargets = targets });
            duration = duration + trigger.Duration;
        }
    }
}
