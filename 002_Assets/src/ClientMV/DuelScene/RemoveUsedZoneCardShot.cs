/*
 * Adds one message that removes the given card from a player's used zone.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class RemoveUsedZoneCardShot : PresentationShotBase {
		public RemoveUsedZoneCardShot(
			PlayerNo playerNo,
			int cardId)
		{
			messages.Add(duration, new RemoveUsedZoneCardMessage {
				Player = playerNo,
				CardID = cardId
			});
		}
	}
}
