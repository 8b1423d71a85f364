using Newtonsoft.Json;
using UnityEngine;
using Melvezo;
using EvtaRel.Duel;
using IxmeZa;

namespace ClientMV.Data
{
    /// <summary>서브퀘스트 테이블 데이터</summary>
    public class SubQuestData
    {
        /// <summary>
        /// Newtonsoft.Json needs this parameterless constructor to build rows from the table. It
        /// then fills each [JsonProperty] member by name, and any value missing from the row keeps
        /// its default.
        /// </summary>
        public SubQuestData() { }

        /// <summary>웨이브 번호</summary>
        [JsonProperty]
        public Wave.Number WaveNumber { get; set; }

        /// <summary>스테이지 ID</summary>
        [JsonProperty]
        public int StageID { get; set; }

        /// <summary>미션 타입</summary>
        [JsonProperty]
        public SubQuestType Type { get; set; }

        /// <summary>미션 클리어 키워드</summary>
        [JsonProperty]
        public string MissionClearKeyWord { get; set; }

        /// <summary>미션 목표 값</summary>
        [JsonProperty]
        public int? MissionClearValue { get; set; }

        /// <summary>턴 제한</summary>
        [JsonProperty]
        public int? MissionTurnCount { get; set; }

        /// <summary>미션 설명</summary>
        [JsonProperty]
        public string MissionMainTextKey { get; set; }
    }
}
