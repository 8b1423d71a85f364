/*
 * Builds a leader combat shot with no trigger data: it passes null and true to the base
 * constructor and selects leader combat presentation data.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Settings;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    ///     Ulysses Klaw
    /// </summary>
    public class UlyssesKlawTriggerShot : CombatTriggerShotBase
    {
        /// <summary>
        /// The body is empty, so all messages and timing come from the base constructor.
        /// </summary>
        public UlyssesKlawTriggerShot(Slot from, List<Slot> targets) : base(null, from, targets, true)
        {

        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData(CombatDataType.Leader);
        }
    }
}
