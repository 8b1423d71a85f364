using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 카드(CardName) 외의 행동을 막거나(IsBlock) 풀고, 막힌 행동에 대사(DialogueKey)를 보여준다 (연출 기록)
    /// </summary>
    public class BlockAnotherActionScript : ExecutionBase
    {
        [JsonProperty]
        public readonly string CardName;

        [JsonProperty]
        public readonly bool IsBlock;

        [JsonProperty]
        public readonly string DialogueKey;

        [JsonConstructor]
        public BlockAnotherActionScript(string cardName, bool isBlock, string dialogueKey)
        {
            CardName = cardName;
            IsBlock = isBlock;
            DialogueKey = dialogueKey;
        }
    }
}
