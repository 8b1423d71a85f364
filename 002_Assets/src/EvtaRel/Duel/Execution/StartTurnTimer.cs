/*
 * Carries the server's turn-timer end time and, when executed, copies it into
 * Duel.MainPhaseEndTime.
 */
using System;
using Newtonsoft.Json;
namespace EvtaRel.Duel.Execution
{
    public class StartTurnTimer : ExecutionBase
    {
        [JsonProperty]
        public readonly DateTime ServerTurnTimerEndTime;

        /// <summary>
        /// Serialized with the end time, but Execute only applies ServerTurnTimerEndTime.
        /// </summary>
        [JsonProperty]
        public readonly float TurnTime;

        public StartTurnTimer(DateTime serverTurnTimerEndTime, float turnTime)
        {
            ServerTurnTimerEndTime = serverTurnTimerEndTime;
            TurnTime = turnTime;
        }

        public override void Execute(Duel duel)
        {
            duel.MainPhaseEndTime = ServerTurnTimerEndTime;
        }
    }
}
