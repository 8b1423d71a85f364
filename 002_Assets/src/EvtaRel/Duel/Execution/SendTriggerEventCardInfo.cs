/*
 * Wraps one UsedTriggerEventCardInfo so it can be serialized as an execution. Execute has an empty
 * body and leaves the Duel untouched, so the wrapped value matters only as carried data.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class SendTriggerEventCardInfo : ExecutionBase
    {
        [JsonProperty]
        public readonly UsedTriggerEventCardInfo eventCardInfo;

        public SendTriggerEventCardInfo(UsedTriggerEventCardInfo eventCardInfo)
        {
            this.eventCardInfo = eventCardInfo;
        }

        #region IExecution

        public override void Execute(Duel duel)
        {
        }

        #endregion
    }
}
