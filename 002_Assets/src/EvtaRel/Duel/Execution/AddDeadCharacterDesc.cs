/*
 * Records a dead character on execution by adding the same slot and id to the dead lists of both
 * Player1 and Player2. Each side keeps a matching entry whichever player owned the character.
 */
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class AddDeadCharacterDesc : ExecutionBase
    {
        [JsonProperty]
        private readonly int id;
        [JsonProperty]
        private readonly SlotEnum slotEnum;

        [JsonConstructor]
        public AddDeadCharacterDesc(SlotEnum slotEnum, int id)
        {
            this.id = id;
            this.slotEnum = slotEnum;
        }

        public override void Execute(Duel duel)
        {
            duel.GetPlayer(PlayerNo.Player1).AddDeadList(slotEnum, id);
            duel.GetPlayer(PlayerNo.Player2).AddDeadList(slotEnum, id);
        }
    }
}
