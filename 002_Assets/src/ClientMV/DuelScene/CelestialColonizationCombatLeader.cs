/*
 * Schedules a start prefab on the attacker and a hit prefab on the defender, each at its named
 * timing, and lengthens the shot by the data's duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    ///<summary>
    /// 셀레스티얼 아마딤 콜로니제이션 리더 스킬 전투 발동
    ///</summary>
    public class SuperElementalCombatLeaderShot : SkillCombatShotBase
    {
        public SuperElementalCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(this.messages, Timing["Start"], Attacker, data.Prefab["Start"]);
            TriggerMessage.PlayPrefab(this.messages, Timing["Hit"], Defender, data.Prefab["Hit"]);

            this.duration += data.Duration;
        }

        /// <summary>
        /// Returns the same "Hit" timing at which the defender's hit prefab was queued.
        /// </summary>
        public override float GetHitTiming()
        {
            return Timing["Hit"];
        }
    }
}
