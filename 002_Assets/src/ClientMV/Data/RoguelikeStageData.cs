/*
 * A roguelike battle stage starts with zero-progress clear data and reads its map event type from
 * JSON as the enum member's name.
 */
using EvtaRel;
using ClientMV.Roguelike;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
    public class RoguelikeStageData : StageDataBase
    {
        public RoguelikeStageData()
        {
            ClearData = new StageClearData(0);
        }

        // 지도에서 이 스테이지가 놓이는 대전 칸 종류
        [JsonConverter(typeof(StringEnumConverter))]
        public RoguelikeEventType EventType { get; set; }
    }
}
