/*
 * Queues one message that sets a player's leader resource count. It carries both the resulting
 * total and the change, plus the source slot value and the battle-line flag, with the effect
 * always switched on.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class SetPlayerResourceCountShot : PresentationShotBase
	{
		public SetPlayerResourceCountShot(PlayerNo playerNo, int resultResourceCount, int changeResourceCount, int fromSlotEnum, bool isBattleLineAttack)
		{
			messages.Add(duration,
			new SetLeaderResourceMessage
			{
				Player = playerNo,
				ResultResourceCount = resultResourceCount,
				ChangeResourceCount = changeResourceCount,
				FromSlotEnum = fromSlotEnum,
				IsBattleLineAttack = isBattleLineAttack,
				PlayEffect = true
			});

		}
	}
}
