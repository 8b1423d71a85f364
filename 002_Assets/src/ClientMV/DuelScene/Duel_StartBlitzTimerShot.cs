/*
 * Starts a player's slot timer together with a stop action. The end time is fixed in UTC, time
 * seconds ahead, when the shot is constructed, not when the message plays.
 */
using System;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    class StartBlitzTimerShot : PresentationShotBase
    {
        public StartBlitzTimerShot(PlayerNo playerNo, float time, bool showTimer, Action stopAction)
        {
            messages.Add(duration, new StartSlotTimerMessage()
            {
                Player = playerNo,
                EndTime = DateTime.UtcNow + TimeSpan.FromSeconds(time),
                ShowTimer = showTimer,
                StopAction = stopAction
            });
        }
    }
}
