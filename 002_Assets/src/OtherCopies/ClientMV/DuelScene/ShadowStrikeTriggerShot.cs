/*
 * Plays Shadow Strike. The cost card is shown from the library, and once its holder initializes, a
 * Shadow Strike message is dispatched on it. The card is removed after a delay equal to
 * DestroyStartTime minus EffectStartTime. If any leaders are targeted, a leader attack message is
 * placed at LeaderAttackStartTime, and the shot grows by LeaderAttackDuration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class ShadowStrikeTriggerShot : TriggerShotBase
	{
		public ShadowStrikeTriggerShot(TriggerPresentationData trigger, PlayerNo playerNo, CardDesc cardDesc, List<Leader> leaderTargets, bool isFromMyPlayer) : base(trigger)
		{
			Dictionary<string, float> timing = trigger.TriggerTiming;

			// cost remove
			messages.Add(duration, new ShowCenterCardFromLibraryMessage
			{
				Player = playerNo,
				CardToShow = cardDesc,
				IsRemove = false,
				OnInitialize = (holder) =>
				{
					// This message is dispatched directly from the holder callback rather than
					// being queued on the timeline.
					new ShadowStrikeTriggerMessage
					{
						CardHolder = holder,
						Trigger = trigger
					}.Dispatch();
				},
				RemoveDelay = timing["DestroyStartTime"] - timing["EffectStartTime"],
			});
			duration += trigger.Duration;

			// attack leader
			if (leaderTargets.Count > 0)
			{
				messages.Add(timing["LeaderAttackStartTime"], new ShadowStrikeLeaderTriggerMessage { LeaderTargets = leaderTargets, Trigger = trigger, IsFromMyPlayer = isFromMyPlayer });
				duration += trigger.TriggerTiming["LeaderAttackDuration"];
			}
		}
	}
}
