/*
 * Describes one daily mission read field by field from JSON: a level gate, an objective, a reward,
 * a mission type, a state to move to, and an optional end time.
 */
using ClientMV.Protocol;
using EvtaRel;
using static ClientMV.MVStateModule;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class DailyMissionData
    {
        public string Name;

        public string TitleKey;

        public int MinLevel;

        public ObjectiveType ObjectiveType;

        public string ObjectiveTarget;

        public string ObjectiveCondition;

        public int ObjectiveCount;

        public string Feature;

        public string RewardName;

        public MissionType Type;

        public State MoveTo;

        public string MoveToTarget;

        public System.DateTime? EndDate; // 기간 한정 미션의 종료 시각 (없으면 상시)

        /// <summary>
        /// A get-only alias for RewardName. Because it is a property, Fields serialization leaves
        /// it out of the JSON.
        /// </summary>
        public string rewardName => RewardName;
    }
}
