/*
 * Leader skill shot that queues LokiLeaderSkillTriggerMessage with the leader and a list of card
 * IDs at the current time. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class LokiLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public LokiLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<int> cardIDList)
            : base(trigger, leader)
        {
            messages.Add(duration, new LokiLeaderSkillTriggerMessage() { Trigger = trigger, Leader = leader, CardIDList = cardIDList });
            duration = duration + trigger.Duration;
        }
    }
}
