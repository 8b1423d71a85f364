/*
 * Describes a slot-machine timer for one player: its duration, whether it is shown, and a callback
 * for when it stops. Execute changes nothing in the duel, so these values only reach whatever
 * handles the executions.
 */
using System;
using JsonConstructor = Newtonsoft.Json.JsonConstructorAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace EvtaRel.Duel.Execution
{
    public class StartSlotMachineTimer : ExecutionBase
    {
        [JsonProperty] public readonly PlayerNo PlayerNo;
        [JsonProperty] public readonly float Time;
        [JsonProperty] public readonly bool ShowTimer;
        public readonly System.Action StopAction;

        [JsonConstructor]
        public StartSlotMachineTimer(PlayerNo playerNo, float time, bool showTimer, System.Action stopAction)
        {
            PlayerNo = playerNo;
            Time = time;
            ShowTimer = showTimer;
            StopAction = stopAction;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
