/*
 * Appends the stored action log entry to one player's ActionLogList when executed. The same object
 * is added each time, so executing twice adds it twice.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class AddActionLog : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonProperty]
        private readonly ActionLogBase actionLog;

        public AddActionLog(PlayerNo playerNo, ActionLogBase actionLog)
        {
            this.playerNo = playerNo;
            this.actionLog = actionLog;
        }

        public override void Execute(Duel duel)
        {
            var player = duel.GetPlayer(this.playerNo);
            player.ActionLogList.Add(actionLog);
        }
    }
}
