using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 듀얼을 시작할 때 내 손패(CardIdList)를 연출에 처음으로 보여 준다. 듀얼은 바꾸지 않는다.
    /// </summary>
    public class InitializeHandCardExecution : ExecutionBase
    {
        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonConstructor]
        public InitializeHandCardExecution(List<int> cardIdList)
        {
            this.CardIdList = cardIdList;
        }
    }
}
