/*
 * Records a discard for one player as serialized data: the player, the ids of the discarded cards
 * and a Replace flag, all fixed at construction.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace EvtaRel.Duel.Execution
{
    class DiscardCardPresentationScript : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly List<int> CardIdList;
        [JsonProperty]
        public readonly bool Replace;

        [JsonConstructor]
        public DiscardCardPresentationScript(
            PlayerNo playerNo,
            List<int> cardIdList,
            bool replace
        )
        {
            PlayerNo = playerNo;
            // The list is stored by reference, so later changes the caller makes to it show
            // through here.
            CardIdList = cardIdList;
            Replace = replace;
        }
    }
}
