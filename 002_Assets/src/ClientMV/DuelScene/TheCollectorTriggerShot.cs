/*
 * Queues a start effect and a TheCollector message carrying the success flag, side, board and
 * shard counts. The shot length then depends on whether the effect succeeded.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.UI;

namespace ClientMV.DuelScene
{
    public class TheCollectorTriggerMessage : TriggerPresentationMessageBase
	{
		public bool IsSuccess;
		public BattlefieldBoard BattlefieldBoard;
        public bool IsMyPlayer;
		public int ShardCount;
		public int ChangeShardCount;
		public bool IsBattleLineAttack;
    }
	public class TheCollectorTriggerShot : TriggerShotBase
	{
		public TheCollectorTriggerShot(TriggerPresentationData trigger, Slot from, bool isSuccess, bool isMyPlayer, BattlefieldBoard hud, int shardCount, int changeShardCount, bool isBattleLineAttack) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				Trigger = trigger
			});

			messages.Add(duration, new TheCollectorTriggerMessage
			{
				From = from,
				Trigger = trigger,
				IsSuccess = isSuccess,
				BattlefieldBoard = hud,
				IsMyPlayer = isMyPlayer,
				ShardCount = shardCount,
				ChangeShardCount = changeShardCount,
				IsBattleLineAttack = isBattleLineAttack
			});

			// Success and failure read separate timing entries, so each outcome keeps its own
			// length without any shared calculation.
			if (isSuccess)
			{
				duration += misc["TotalDurationSuccess"];
			}
			else
			{
				duration += misc["TotalDurationFailure"];
			}
		}
	}
}
