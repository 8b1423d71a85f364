/*
 * Carries no data; the type itself marks a mission start popup.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class ShowMissionStartPopup : ExecutionBase
    {
        [JsonConstructor]
        public ShowMissionStartPopup()
        {

        }
    }
}
