/*
 * Queues only a TacticalRetrieval message, with no start effect. It carries shard counts, the
 * attack flag and the board, and the shot is lengthened by the trigger's own Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    public class TacticalRetrievalTriggerMessage : TriggerPresentationMessageBase
	{
		/// <summary>
		/// Handed through from the constructor so the message handler can reach the board.
		/// </summary>
		public BattlefieldBoard BattlefieldBoard;
		public int ShardCount;
        public int ChangeShardCount;
		public bool IsBattleLineAttack;
	}
	public class TacticalRetrievalTriggerShot : TriggerShotBase
	{
        //己方0／每有6物資則貫穿傷害增加1
        public TacticalRetrievalTriggerShot(TriggerPresentationData trigger, Slot from, int shardCount, int changeShardCount, bool isBattleLineAttack, BattlefieldBoard hud) : base(trigger)
		{
			messages.Add(duration, new TacticalRetrievalTriggerMessage
			{
				From = from,
				Trigger = trigger,
				ShardCount = shardCount,
				ChangeShardCount = changeShardCount,
				IsBattleLineAttack = isBattleLineAttack,
				BattlefieldBoard = hud
			});

			duration += trigger.Duration;
		}
	}
}
