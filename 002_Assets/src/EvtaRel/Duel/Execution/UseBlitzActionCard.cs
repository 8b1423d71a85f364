/*
 * UseActionCard preset for blitz use that forwards player, slot, card id and reusability, fixing
 * the base's last two flags to true.
 */
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class UseBlitzActionCard : UseActionCard
    {
        [JsonConstructor]
        public UseBlitzActionCard(PlayerNo playerNo, SlotEnum? slotEnum, int cardId, bool isReusable)
            : base(playerNo, slotEnum, cardId, isReusable, true, true)
        {
        }
    }
}
