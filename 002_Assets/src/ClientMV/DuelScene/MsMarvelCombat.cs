/*
 * Melee shot that queues an MsMarvelAttackSideTriggerMessage at FistAppearStartTime carrying the
 * attacker slot, the timing and prefab tables and the defender position, and plays "Hit" on the
 * defender at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class MsMarvelCombat : MeleeCombatShotBase
    {
        public MsMarvelCombat(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
            : base(data, attacker, defender)
        {
            messages.Add(data.Timing["FistAppearStartTime"], new MsMarvelAttackSideTriggerMessage
            {
                From = attacker.GetSlot(),
                Timing = data.Timing,
                Prefab = data.Prefab,
                TargetPosition = defender.GetTargetPosition()
            });
			
            TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);

        }

    }
}
