/*
 * Holds one chapter row read from JSON: display texts and keys, a difficulty, and an inclusive
 * mission ID range whose missions SpecialMissionDataManager later gathers into Missions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ClientMV.Data
{
    public class SpecialMissionChapterData
    {
        public int Index;
        public int ChapterNumber;
        public int MissionIDFrom;
        public int MissionIDTo;
        public string Name;
        public string NameKey;
        public string Desc;
        public string DescKey;

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public StageDifficulty Difficulty;

        public string Image; // 챕터 스태이지 노말이미지
        public List<SpecialMissionData> Missions;
    }
}
