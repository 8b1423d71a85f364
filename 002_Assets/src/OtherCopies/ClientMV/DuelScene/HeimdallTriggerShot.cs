using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.UI;
using Melvezo;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Schedules the start effect, without blinks, and a resource message carrying shard counts,
	/// the attack flag, the board and the targets. The duration advances by GetResourceStartTime.
	/// </summary>
	public class HeimdallTriggerShot : TriggerShotBase
	{
		public HeimdallTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int shardCount, int changeShardCount, bool isBattleLineAttack, BattlefieldBoard hud) : base(trigger)
		{
            // The BattlefieldModule is looked up here so that IsSpikeBroken is read once, when the
            // shot is built, not when the message plays.
            var battleField = GameSystem.FindModule<BattlefieldModule>();
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
            });

            messages.Add(duration, new HeimdallTriggerMessage
            {
                From = from,
                Trigger = trigger,
                ShardCount = shardCount,
                ChangeShardCount = changeShardCount,
                IsBattleLineAttack = isBattleLineAttack,
                BattlefieldBoard = hud,
                Targets = targets,
                IsSpikeBroken = battleField.IsSpikeBroken
            });

            duration += trigger.TriggerTiming["GetResourceStartTime"];
		}
	}
}
