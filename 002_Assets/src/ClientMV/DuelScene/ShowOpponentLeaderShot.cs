/*
 * Queues one message that shows the opponent's leader at the shot's current time.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	internal class ShowOpponentLeaderShot : PresentationShotBase
	{
		public ShowOpponentLeaderShot()
		{
			messages.Add(duration, new ShowOpponentLeaderMessage());
		}
	}
}
