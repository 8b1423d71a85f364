/*
 * Schedules the leader focus message, then holds for the leader's speech plus a tail, and hides
 * the screen just before the shot ends.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class AllOutAttackLeaderFocusShot : PresentationShotBase
	{
		public AllOutAttackLeaderFocusShot(bool isMyLeaders,
										   float tailDuration,
										   string leaderName,
										   bool isLeaderDead,
										   EvtaRel.Duel.DuelType duelType)
		{
			AllOutAttackLeaderFocusParameter parameter =
				new AllOutAttackLeaderFocusParameter(leaderName,
													 isLeaderDead,
													 isMyLeaders,
													 duelType);
			messages.Add(duration,
						 new AllOutAttackLeaderFocusMessage
						 {
							 Parameter = parameter,
							 IsMyLeaders = isMyLeaders
						 });
			// With a 1.5 speech and a 0.5 tail starting at 0, the shot ends at 2.0 and the hide
			// message fires at 1.92.
			duration += parameter.SpeechDuration + tailDuration;
			messages.Add(duration - 0.08f,
						 new AllOutAttackHideScreen { IsMyLeaders = isMyLeaders });
		}
	}
}
