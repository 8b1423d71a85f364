/*
 * Queues one message that sets a player's leader maximum resource count at the shot's current
 * time.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	internal class SetPlayerMaxResourceCountShot : PresentationShotBase
	{
		public SetPlayerMaxResourceCountShot(PlayerNo playerNo, int maxResourceCount)
		{
			messages.Add(duration, new SetLeaderMaxResourceMessage { Player = playerNo, MaxResourceCount = maxResourceCount });
		}
	}
}
