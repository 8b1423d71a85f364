/*
 * Queues the leader rising-up message with the attacking character count, then extends the shot by
 * tailDuration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderMoveShot : PresentationShotBase
	{
		public AllOutAttackLeaderMoveShot(bool isMyLeaders,
										  float tailDuration,
										  int characterCount)
		{
			messages.Add(duration,
						 new AllOutAttackLeaderRisingUpMessage
						 {
							 AttackCharacterCount = characterCount,
							 IsMyLeaders = isMyLeaders
						 });
			duration += tailDuration;
		}
	}
}
