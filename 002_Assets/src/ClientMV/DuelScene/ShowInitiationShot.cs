/*
 * Queues the initiation sentence message with the formation's ID and side, then holds for
 * holdDuration before later shots.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ShowInitiationShot : PresentationShotBase
	{
		public ShowInitiationShot(bool isMyLeaders,
								  float holdDuration,
								  AllOutAttackFormationID formationID)
		{
			messages.Add(duration,
						 new AllOutAttackShowFinishSentenceMessage
						 {
							 FormationID = formationID.ID,
							 IsMyLeaders = isMyLeaders
						 });
			duration += holdDuration;
		}
	}
}
