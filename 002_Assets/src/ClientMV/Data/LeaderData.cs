/*
 * Defines the JSON-bound record for a single leader and a variant form that clones an existing
 * leader under a new name. LeaderDataRepository deserializes LeaderData entries from bundle data.
 * It then builds each VariantLeaderData by passing a found original to the copy constructor, which
 * copies the source values before the subclass overwrites Name and records the source name in
 * OriginalLeader. Setters are private or protected, so values change only through the
 * deserializer, these constructors or subclasses.
 */
using Newtonsoft.Json;

namespace ClientMV.Data
{
    using EvtaRel;
    using EvtaRel.Data;
    using EvtaRel.Duel;

    public class LeaderData
    {
        [property:JsonProperty]
        public int id { get; private set; }
        /// <summary>
        /// The setter is protected rather than private so VariantLeaderData can replace the name it
        /// copied from its original.
        /// </summary>
        [property:JsonProperty]
        public string Name { get; protected set; }
        [property:JsonProperty]
        public string DescKey { get; private set; }
        [property:JsonProperty]
        public string Desc { get; private set; }
        [property:JsonProperty]
        public bool Playable { get; private set; }
        [property:JsonProperty]
        public bool GetLeader { get; private set; }
        [property:JsonProperty]
        public bool AIPracticeLeader { get; private set; }
        [property:JsonProperty]
        public int DefaultHp { get; private set; }
        [property:JsonProperty]
        public string MsgKey { get; private set; }
        [property:JsonProperty]
        public string Msg { get; private set; }
        [property:JsonProperty]
        public string StageMsgKey { get; private set; }
        [property:JsonProperty]
        public string StageMsg { get; private set; }
        [property:JsonProperty]
        public string LeaderValue1 { get; private set; }
        [property:JsonProperty]
        public string LeaderValue2 { get; private set; }
        [property:JsonProperty]
        public string LeaderValue3 { get; private set; }
        [property:JsonProperty]
        public bool LeaderSkillUsable { get; private set; }

        /// <summary>
        /// Parameterless constructor marked for Newtonsoft, so deserialization starts from an empty
        /// instance and then fills the JsonProperty-marked private setters.
        /// </summary>
        [JsonConstructor]
        public LeaderData() { }

        /// <summary>
        /// Copies Name through LeaderSkillUsable from the given leader. VariantLeaderData runs this
        /// first, so its own assignment to Name lands after the copy.
        /// </summary>
        public LeaderData(LeaderData leaderData)
        {
            Name = leaderData.Name;
            DescKey = leaderData.DescKey;
            Desc = leaderData.Desc;
            Playable = leaderData.Playable;
            GetLeader = leaderData.GetLeader;
            AIPracticeLeader = leaderData.AIPracticeLeader;
            DefaultHp = leaderData.DefaultHp;
            MsgKey = leaderData.MsgKey;
            Msg = leaderData.Msg;
            StageMsgKey = leaderData.StageMsgKey;
            StageMsg = leaderData.StageMsg;
            LeaderValue1 = leaderData.LeaderValue1;
            LeaderValue2 = leaderData.LeaderValue2;
            LeaderValue3 = leaderData.LeaderValue3;
            LeaderSkillUsable = leaderData.LeaderSkillUsable;
        }
    }

    public class VariantLeaderData : LeaderData
    {
        [property:JsonProperty]
        public string OriginalLeader { get; private set; }

        /// <summary>
        /// OriginalLeader reads the source's Name, not this instance's, so the variant keeps the
        /// name of the leader it was cloned from even though its own Name is replaced.
        /// </summary>
        public VariantLeaderData(string name, LeaderData leaderData) : base(leaderData)
        {
            Name = name;
            OriginalLeader = leaderData.Name;
        }
    }
}
