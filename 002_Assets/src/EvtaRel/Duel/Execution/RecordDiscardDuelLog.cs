/*
 * Log-only record of a discard that keeps the player, the discarded card names and whether the
 * cards are shown. With no Execute override, it changes no duel state here. CardNameList keeps a
 * reference to the list that was passed in.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 버린 카드들을 듀얼 로그에 남긴다, IsVisualized: 상대에게도 보이는 카드인지 (연출 기록)
    /// </summary>
    public class RecordDiscardDuelLog : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<string> CardNameList;

        [JsonProperty]
        public readonly bool IsVisualized;

        [JsonConstructor]
        public RecordDiscardDuelLog(PlayerNo playerNo, List<string> cardNameList, bool isVisualized)
        {
            PlayerNo = playerNo;
            CardNameList = cardNameList;
            IsVisualized = isVisualized;
        }
    }
}
