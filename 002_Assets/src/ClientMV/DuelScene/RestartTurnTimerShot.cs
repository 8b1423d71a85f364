using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// タイムバー制御用ショットSet
	/// </summary>
	public class RestartTurnTimerShot : PresentationShotBase {
		/// <summary>
		/// ターン制限時間をセットして制限時間を再開する
		/// </summary>
		/// <param name="isMyTurn">自分のターンか</param>
		/// <param name="timeLeft">ターン制限時間</param>
		public RestartTurnTimerShot(bool isMyTurn, float timeLeft) {
			// The timer restarts at the current time and the shot adds no duration.
			messages.Add(duration, new StartTurnTimerMessage
			{
				IsMyTurn = isMyTurn,
				TurnTime = timeLeft
			});
		}
	}
}
