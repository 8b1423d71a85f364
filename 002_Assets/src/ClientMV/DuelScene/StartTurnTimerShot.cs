/*
 * Queues one message that starts the turn timer with the given time and whose turn it is.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class StartTurnTimerShot : PresentationShotBase
    {
        public StartTurnTimerShot(bool isMyTurn, float turnTIme)
        {
            messages.Add(duration,new StartTurnTimerMessage(){ IsMyTurn = isMyTurn, TurnTime = turnTIme});
        }
    }
}
