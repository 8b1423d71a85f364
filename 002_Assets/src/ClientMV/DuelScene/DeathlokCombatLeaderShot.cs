/*
 * Defines a ranged leader shot whose projectile is a custom DeathlokCombatLeaderMessage. The
 * constructor adds nothing of its own.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class DeathlokCombatLeaderMessage : CombatMessageBase
    {
    }

    public class DeathlokCombatLeaderShot : RangeCombatShotBase
    {
        public DeathlokCombatLeaderShot(Data.CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender) : base(data, attacker, defender)
        {
          
        }

        protected override void CreateProjectileMessage(float fireTiming)
        {
            // Keyed at the fire time passed in, with the shot's data, attacker and defender.
            TriggerMessage.CreateCustomMessage<DeathlokCombatLeaderMessage>(messages, fireTiming,Data, Attacker, Defender);
        }
    }
}
