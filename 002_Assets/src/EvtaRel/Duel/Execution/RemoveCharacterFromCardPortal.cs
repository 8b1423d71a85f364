/*
 * Execution that names a player and a card taken out of that player's card portal. As the existing
 * comment says, Execute changes no model state, so the player number and card name are all it
 * holds.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class RemoveCharacterFromCardPortal : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly string CardName;

        [JsonConstructor]
        public RemoveCharacterFromCardPortal(PlayerNo playerNo, string cardName)
        {
            this.PlayerNo = playerNo;
            this.CardName = cardName;
        }

        public override void Execute(Duel duel)
        {
            // 現状は画面演出のみのためモデルの変更は不要
        }
    }
} // namespace
