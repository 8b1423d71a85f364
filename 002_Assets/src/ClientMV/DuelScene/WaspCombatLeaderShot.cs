/*
 * Schedules the Wasp melee leader attack as a custom message that carries a return time, plus a
 * hit effect on the defender at the base hit time.
 */
using ClientMV.Data;
using ClientMV.Presentation;
namespace ClientMV.DuelScene
{
    public class WaspCombatLeaderMessage : CombatMessageBase
    {
        public float ReturnStartTime;
    }

    public class WaspCombatLeaderShot : MeleeCombatShotBase
    {
        public WaspCombatLeaderShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
            // ReturnStartTime is the hit start plus the return wait; for example, 0.8 + 0.3 = 1.1.
            TriggerMessage.CreateCustomMessage<WaspCombatLeaderMessage>(messages, duration, data, attacker, defender, 
                (msg) => msg.ReturnStartTime = OnHitStart + Melee.Return.ReturnWaitDuration);
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
        }
    }
}
