/*
 * Queues one message carrying the targets and the condition ID, and extends the shot by the
 * trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	internal class YmirLeaderSkillConditionChangedShot : TriggerShotBase
	{
		public YmirLeaderSkillConditionChangedShot(TriggerPresentationData trigger, List<Slot> targets, int conditionID) : base(trigger)
		{
			messages.Add(duration, new YmirLeaderSkillMessage()
			{
				Trigger = trigger,
				Targets = targets,
				ConditionID = conditionID,
			});

			duration += trigger.Duration;
		}
	}
}
