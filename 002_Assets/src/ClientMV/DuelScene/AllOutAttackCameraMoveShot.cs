/*
 * Queues a camera-move message at the shot's current time, then extends the shot by tailDuration
 * so merged shots follow it.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class AllOutAttackCameraMoveShot : PresentationShotBase
	{
		public AllOutAttackCameraMoveShot(bool isMyLeaders,
										  float tailDuration)
		{
			messages.Add(duration,
						 new AllOutAttackCameraMoveMessage
						 {
							 IsMyLeaders = isMyLeaders
						 });
			duration += tailDuration;
		}
	}
}
