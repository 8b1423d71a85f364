/*
 * Kinds of stage mission, from summoning and attacking to holding HP, alliances, campaign and
 * tutorial.
 */
namespace ClientMV.StageFactory
{
    public enum MissionType
    {
        SummonCharacter,
        AllClearEnemy,
        AttackLeader,
        AttackLeaderWithValue,
        AttackLeaderOnce,
        DefeatLeader,
        DefeatEnemy,
        MaintainCharacter,
        MaintainLeaderHp,
        MoreCharacter,
        DefenceLeader,
        AllianceWithCharacter,
        AllianceWithTurret,
        /// <summary>
        /// Campaign and Tutorial follow the goal-based kinds; an appended member gets the next
        /// implicit value.
        /// </summary>
        Campaign,
        Tutorial,
    }
}
