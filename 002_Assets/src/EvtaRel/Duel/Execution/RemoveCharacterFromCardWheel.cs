/*
 * Carries the owner and card name of a character recruited from the card wheel. Execute leaves the
 * duel unchanged, so the execution only passes PlayerNo and CardName along with the others.
 */
using UnityEngine;
using JsonConstructor = Newtonsoft.Json.JsonConstructorAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

namespace EvtaRel.Duel.Execution
{
    public class RemoveCharacterFromCardWheel : ExecutionBase
    {
       
        [JsonProperty]public readonly PlayerNo PlayerNo;
        [JsonProperty]public readonly string CardName;     //リクルートさせるキャラのカード名
        //プレゼンテーション層でキャラクターを出すために、カード名をストックしておく

        [JsonConstructor]
        public RemoveCharacterFromCardWheel(PlayerNo playerNo, string cardName)
        {
            PlayerNo = playerNo;
            CardName = cardName;
        }

        public override void Execute(Duel duel)
        {
        }
    }
}
