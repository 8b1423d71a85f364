/*
 * Plays the skill message for the full trigger length, except under the Trial feature setting,
 * where only a fixed 0.3-second pause is added.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	internal class IronManLeaderSkillShot : LeaderSkillShotBase
	{
		public IronManLeaderSkillShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets) : base(trigger, leader)
		{
			var config = GameSystem.Config.Get("FeatureMatrix");
			// The base constructor has already queued any common leader effect, whichever branch
			// runs here.
			if (config != "Trial")
			{
				messages.Add(duration, new IronManLeaderSkillTriggerMessage
				{
					Targets = targets,
					Trigger = trigger
				});

				duration += trigger.Duration;
			}
			else
			{
				duration += 0.3f;
			}
			
		}
	}
}
