/*
 * Execution that holds which player goes first. Execute leaves the duel model as it is, so the
 * stored FirstPlayerNo is all this execution contains.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class CoinToss : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo FirstPlayerNo;

        [JsonConstructor]
        public CoinToss(PlayerNo firstPlayerNo)
        {
            FirstPlayerNo = firstPlayerNo;
        }

        public override void Execute(Duel duel)
        {
            // ターン数を変更するといろいろ不整合がおこると思うので、コインの表裏の演出だけしたい場合のために実装だけしておく。
        }
    }
}
