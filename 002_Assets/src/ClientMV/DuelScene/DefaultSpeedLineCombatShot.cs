/*
 * Extends the default melee attack with a speed-line effect on the attacker at SpeedlineStartTime,
 * rotated to run from the attacker's slot toward the defender's target point.
 */
using ClientMV.Data;
using ClientMV.Presentation;
namespace ClientMV.DuelScene
{
    public class DefaultSpeedLineCombatShot : DefaultMeleeCombat
    {
        public DefaultSpeedLineCombatShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"],
                attacker, Prefab["Speedline"], obj =>
                {
                    var slotTransform = attacker.GetSlot().transform;
                    var point = defender.GetTargetPosition();
                    // Rotation uses the positions read when the effect spawns.
                    EffectRotationHelper.Process(obj, slotTransform.position, point);
                });
        }
    }
}
