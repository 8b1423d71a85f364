/*
 * Blinks the source and queues a message that tells whether the leader's player is the side taking
 * the turn. It then merges two resource-count changes: the first when the web hold ends and the
 * second when the returning projectile arrives.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	//내 캐릭터인지 확인후 보이기
	public class SpiderManStealthSuitTriggerMessage : TriggerPresentationMessageBase
	{
		public Leader Leader;
		public TriggerPresentationData Trigger;
		public bool IsMyCharacter;
	}

	public class SpiderManStealthSuitTriggerShot : TriggerShotBase
	{
		public SpiderManStealthSuitTriggerShot(TriggerPresentationData trigger, Leader leader, Slot from, EvtaRel.Duel.Duel duel, List<SetPlayerResourceCount> setPlayerResourceCounts) : base(trigger)
		{
			TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
			messages.Add(duration, new SpiderManStealthSuitTriggerMessage { Trigger = trigger, Leader = leader, From = from, IsMyCharacter = leader.PlayerNo == duel.TurnSide });

			Dictionary<string, float> timing = trigger.TriggerTiming;
			float sendTime = timing["EffectStartTime"] + timing["WebShootingStartTime"] + timing["WebShootingDuration"] + timing["WebHoldDuration"];
			// setPlayerResourceCounts must hold at least two entries.
			Merge(setPlayerResourceCounts[0], duel, sendTime);
			// The receive time extends the send time by the web return, the shoot delay and the
			// projectile duration. Worked example: send 1.0 + 0.3 + 0.1 + 0.5 gives 1.9.
			float receiveTime = timing["EffectStartTime"] + timing["WebShootingStartTime"] + timing["WebShootingDuration"] + timing["WebHoldDuration"] + timing["WebReturnDuration"] + timing["ShootResourceDelay"] + trigger.ProjectileData.CurrentProjectileData.Duration;
			Merge(setPlayerResourceCounts[1], duel, receiveTime);

			duration += receiveTime;
		}
	}
}
