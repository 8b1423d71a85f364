/*
 * A leader combat shot built with no trigger data; its constructor adds no messages and leaves all
 * timing to the combat base.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class UlyssesKlawTriggerShot : CombatTriggerShotBase
    {
        public UlyssesKlawTriggerShot(Slot from, List<Slot> targets)
            : base(null, from, targets, true)
        {
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }
    }
}
