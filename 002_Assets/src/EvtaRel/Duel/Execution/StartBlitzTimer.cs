/*
 * Execution that describes a Blitz timer start for a player: the time, whether the timer is shown,
 * and a stop callback. Execute changes nothing in the duel model.
 */
using System;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class StartBlitzTimer : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly float Time;

        [JsonProperty]
        public readonly bool ShowTimer;

        /// <summary>
        /// Unlike the other fields, this one is not marked JsonProperty; it is set from the last
        /// constructor argument.
        /// </summary>
        public readonly System.Action StopAction;  // UI専用Actionクラスを追加するのは冗長になるので

        [JsonConstructor]
        public StartBlitzTimer(PlayerNo playerNo, float time, bool showTimer, System.Action stopAction)
        {
            this.PlayerNo = playerNo;
            this.Time = time;
            this.ShowTimer = showTimer;
            this.StopAction = stopAction;
        }

        public override void Execute(Duel duel)
        {
        }
    } // class
} // namespace EvtaRel.Duel.Execution
