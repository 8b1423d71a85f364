/*
 * Holds a snapshot of a duel leader for battlefield display. It is either built from a Leader,
 * copying its name fields, default HP, skill usability, stage-leader flag and flags, or built
 * empty. Both constructors zero the bonus values and create a fresh empty artifact list. Only
 * IsStageLeader and LeaderFlags can be reassigned afterwards.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Protocol;

namespace ClientMV.BattlefieldInformation
{
    public class LeaderInformation
    {
        /// <summary>
        /// These initializers are overwritten by both constructors, which assign every readonly
        /// field again.
        /// </summary>
        public readonly string LeaderName = "";
        public readonly string OriginalLeaderName = "";
        public readonly int DefaultLeaderHp = 0;
        public readonly bool IsLeaderSkillUsable = false;

        public readonly int Level;

        public readonly int BonusHp;
        public readonly int BonusLeaderValue1;
        public readonly int BonusLeaderValue2;
        public readonly int BonusLeaderValue3;

        /// <summary>
        /// Only the reference is readonly; items can still be added to or removed from the list.
        /// </summary>
        public readonly List<ArtifactName> ArtifactList;

        public bool IsStageLeader = false;
        public Dictionary<LeaderFlag, int> LeaderFlags;

        public LeaderInformation( Leader leader )
        {
            this.LeaderName = leader.Name;
            this.OriginalLeaderName = leader.OriginalLeaderName;
            this.DefaultLeaderHp = leader.DefaultLeaderHp;
            this.IsLeaderSkillUsable = leader.IsLeaderSkillUsable;

            // Built from a Leader, Level starts at 0, while the parameterless constructor starts
            // it at 1.
            this.Level = 0;
            this.BonusHp = 0;
            this.BonusLeaderValue1 = 0;
            this.BonusLeaderValue2 = 0;
            this.BonusLeaderValue3 = 0;
            this.ArtifactList = new List<ArtifactName>();

            IsStageLeader = leader.IsStageLeader;
            // The flags dictionary is taken from CopyCollection.Copy of the leader's flags rather
            // than assigned from the leader directly.
            LeaderFlags = CopyCollection.Copy( leader.LeaderFlags );
        }

        public LeaderInformation()
        {
            this.LeaderName = "";
            this.OriginalLeaderName = "";
            this.DefaultLeaderHp = 0;
            this.IsLeaderSkillUsable = false;

            this.Level = 1;
            this.BonusHp = 0;
            this.BonusLeaderValue1 = 0;
            this.BonusLeaderValue2 = 0;
            this.BonusLeaderValue3 = 0;
            this.ArtifactList = new List<ArtifactName>();
            IsStageLeader = false;
            LeaderFlags = new Dictionary<LeaderFlag, int>();
        }
    }
}
