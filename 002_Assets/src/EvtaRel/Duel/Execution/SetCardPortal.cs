/*
 * Execution that holds a player and the card IDs set in that player's card portal. As its comment
 * says, Execute is empty. The constructor's playerNo argument is stored in the field named Player.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    internal class SetCardPortal : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo Player;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonConstructor]
        public SetCardPortal(PlayerNo playerNo, List<int> cardIdList)
        {
            this.Player = playerNo;
            this.CardIdList = cardIdList;
        }

        public override void Execute(Duel duel)
        {
            // 処理を書く必要がないので動くだけ作っておく
        }
    } // class
} // namespace
