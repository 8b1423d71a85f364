/*
 * Leader skill shot that plays "Start" on the attacker at EffectStartTime. At ShootStartTime it
 * plays both a "Shoot" beam stretched from attacker to defender and "LeaderHit" on the defender,
 * then extends duration by data.Duration. GetHitTiming reports ShootStartTime, so the reported hit
 * lines up with the beam.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BaronMordoCombatLeaderShot : SkillCombatShotBase
    {
        public BaronMordoCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], attacker, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], attacker, Prefab["Shoot"],
                obj =>
                {
                    obj.transform.localScale = Vector3.one;
                    obj.transform.SetParent(TriggerMessage.Module.Root);

                    var rotateHelper = obj.GetComponentInChildren<EffectRotationHelper>();
                    if (rotateHelper != null)
                    {
                        Vector3 from = attacker.GetTargetPosition();
                        Vector3 to = defender.GetTargetPosition();
                        rotateHelper.Process(from, to);

                        float distance = (to - from).magnitude;
                        // Stretches the beam along Y so its length matches the attacker–defender
                        // gap measured in Slot.GetSize().y units; e.g. a distance of 3 with a size
                        // Y of 1.5 gives yScale 2.
                        float yScale = distance / Slot.GetSize().y;
                        rotateHelper.transform.localScale = new Vector3(1f, yScale, 1f);
                    }
                });

            TriggerMessage.PlayPrefab(messages, Timing["ShootStartTime"], defender, Prefab["LeaderHit"]);

            duration += data.Duration;
        }

        public override float GetHitTiming()
        {
            return Data.Timing["ShootStartTime"];
        }
    }
}
