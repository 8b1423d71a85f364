/*
 * Plays an energy rise for the attacking side, then 0.3 seconds later an energy drop on the
 * attackers' slots, for a total length of 0.836 seconds.
 */
using Melvezo;
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class EnergyLightDownShot : PresentationShotBase
    {
        /// <summary>
        /// Maps each combat result to its attacker's slot, keeping result order, and delegates to
        /// the slot-list constructor.
        /// </summary>
        public EnergyLightDownShot(bool isMyLeaders, List<ICombatPerSlotResult> combatPerSlotLeaderResults)
            : this(isMyLeaders, combatPerSlotLeaderResults.ConvertAll(input => input.Attacker.SlotEnum))
        {
        }
        
        public EnergyLightDownShot(bool isMyLeaders, List<SlotEnum> slotEnumList)
        {
            messages.Add(duration, new AllOutAttackEnergyUpMessage { IsMyLeaders = isMyLeaders });
            duration += 0.3f;

            messages.Add(duration, new AllOutAttackEnergyDownMessage { AttackerSlotEnumList = slotEnumList, IsMyLeaders = isMyLeaders });
            duration += 0.536f;
        }
    }
}
