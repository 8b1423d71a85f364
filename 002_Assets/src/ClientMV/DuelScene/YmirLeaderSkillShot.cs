/*
 * Adds a common leader-skill effect only under the Dev feature setting, and only when presentation
 * data is found for the skill's presentation name. Otherwise nothing is queued and duration stays
 * unchanged.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	internal class YmirLeaderSkillShot : TriggerShotBase
	{
		public YmirLeaderSkillShot(PlayerNo playerNo, Data.Trigger leaderSkillTrigger, TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			var config = GameSystem.Config.Get("FeatureMatrix");

			if (config == "Dev")
			{
				var triggerPresentationData = CardDataRepository.GetTriggerPresentationData(leaderSkillTrigger.GetPresentationName());

				if (triggerPresentationData != null)
				{
					messages.Add(duration, new PlayCommonLeaderSkillEffectMessage()
					{
						TargetPlayer = playerNo,
						Trigger = triggerPresentationData
					});

					// The length comes from the trigger passed in, not from the looked-up
					// presentation data.
					duration += trigger.Duration;
				}
			}
		}
	}
}
