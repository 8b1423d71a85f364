/*
 * Dispatches one timeline-prefab slot effect message for each attacking slot. Whose leader is
 * acting decides which of two energy-down billboard prefabs every message uses.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class AllOutAttackEnergyDownSequence
    {
        bool isMyLeader;

        Transform characterLayer;
        BattlefieldModule battlefieldModule;

        public AllOutAttackEnergyDownSequence(bool isMyLeader, Transform characterLayer, BattlefieldModule battlefieldModule)
        {
            this.isMyLeader = isMyLeader;
            this.characterLayer = characterLayer;
            this.battlefieldModule = battlefieldModule;
        }

        /// <summary>
        /// Messages go out in list order with null passed to Dispatch. An empty list dispatches
        /// nothing, and a slot listed twice gets the effect twice.
        /// </summary>
        public void Play(List<SlotEnum> attackerSlotEnumList)
        {
            foreach (var slotEnum in attackerSlotEnumList)
            {
                new AllOutAttackPlaySlotEffectMessage
                {
                    SlotEnum = slotEnum,
                    PrefabPath = this.EnergyDownPrefabPath(),
                    IsTimelinePrefab = true,
                }.Dispatch(null);
            }
        }

        string EnergyDownPrefabPath()
        {
            // Only the leader flag picks the path: true gives the plain prefab, false the one
            // ending in _Red.
            return this.isMyLeader ? "Prefabs/CutScene/AllOutAttack/Fx_DuelLeader_Billboard_AttackEnergyDown" : "Prefabs/CutScene/AllOutAttack/Fx_DuelLeader_Billboard_AttackEnergyDown_Red";
        }
    }
	
}
