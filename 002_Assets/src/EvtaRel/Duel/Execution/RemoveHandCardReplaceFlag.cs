using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 손패 카드들을 다시 교체할 수 있게 한다 (드로우 페이즈가 끝날 때).
    /// </summary>
    public class RemoveHandCardReplaceFlag : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonConstructor]
        public RemoveHandCardReplaceFlag(PlayerNo playerNo)
        {
            PlayerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            foreach (var card in duel.GetPlayer(PlayerNo).GetHand().GetCardList())
            {
                card.IsReplaced = false;
            }
        }
    }
}
