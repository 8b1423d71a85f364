/*
 * Skill leader attack in three steps: a Start effect, then two Shoot effects from the left and
 * right pivots turned toward the defender, then two hit effects. The damage notification lands at
 * HitStartTime.
 */
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class GridCombatLeaderShot : SkillCombatShotBase
    {
        public GridCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], attacker, Prefab["Start"]);

            // The center positions are read here at construction, not when the effects spawn, so
            // both Shoot effects aim along the same fixed line.
            var startPos = attacker.GetCenterPosition();
            var endPos = defender.GetCenterPosition();
            System.Action<GameObject> applyRotation = obj =>
            {
                EffectRotationHelper.Process(obj, startPos, endPos);
            };
            
            TriggerMessage.PlayPrefabAt(messages, Timing["FireStartTime"], attacker, Prefab["Shoot"], Prefab["LeftPivot"], applyRotation);
            TriggerMessage.PlayPrefabAt(messages, Timing["FireStartTime"], attacker, Prefab["Shoot"], Prefab["RightPivot"], applyRotation);

            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["Hit1"]);
            TriggerMessage.PlayPrefab(messages, Timing["HitStartTime"], defender, Prefab["Hit2"]);
        }

        /// <summary>
        /// SkillCombatShotBase.Build places the hit message at this time.
        /// </summary>
        public override float GetHitTiming()
        {
            return Timing["HitStartTime"];
        }
    }
}
