/*
 * Queues a start effect without a blink list and a Heimdall message carrying the shard counts,
 * board, targets and spike state. It then extends the shot by GetResourceStartTime.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;
using Melvezo;

namespace ClientMV.DuelScene
{
    //避難所長：海姆達爾
    public class HeimdallTriggerMessage : TriggerPresentationMessageBase
	{
		public BattlefieldBoard BattlefieldBoard;
        public bool IsMyPlayer;
		public int ShardCount;
		public int ChangeShardCount;
		public bool IsBattleLineAttack;
        /// <summary>
        /// Filled in from BattlefieldModule.IsSpikeBroken when the constructor runs, so the message
        /// keeps that value rather than one read at playback.
        /// </summary>
        public bool IsSpikeBroken;
	}
	public class HeimdallTriggerShot : TriggerShotBase
	{
		public HeimdallTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int shardCount, int changeShardCount, bool isBattleLineAttack, BattlefieldBoard hud) : base(trigger)
		{
			// Looked up once, only to read the spike state below.
			var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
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
				IsSpikeBroken = battlefieldModule.IsSpikeBroken
            });

			duration += trigger.TriggerTiming["GetResourceStartTime"];
		}
	}
}
