/*
 * Base for trigger shots that play one combat shot per defender. The constructors wrap slots or
 * leaders as defenders. Build wraps From as the attacker, asks the subclass for presentation data,
 * and merges a factory-made shot for every defender, reporting each hit time through OnHitTiming.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public abstract partial class CombatTriggerShotBase : TriggerShotBase
    {
        private CombatShotFactory module = null;
        /// <summary>
        /// The factory module is looked up on first use and cached.
        /// </summary>
        private CombatShotFactory Module => module ?? (module = Melvezo.GameSystem.FindModule<CombatShotFactory>());

        protected CombatTriggerShotBase(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool playRedBlink = true) : base(trigger)
        {
            Defenders = new List<CombatTargetData>();

            From = from;

            foreach (var t in targets)
            {
                Defenders.Add(new CombatTargetData(t).PlayRedBlinkFlag(playRedBlink));
            }
        }

        protected CombatTriggerShotBase(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
        {
	        Defenders = new List<CombatTargetData>();

	        From = from;

	        foreach (var t in targets)
	        {
		        Defenders.Add(new CombatTargetData(t));
	        }
        }

        /// <summary>
        /// Reads attacker.Name, so it works only after Build has set attacker, for example from
        /// within GetCombatPresentationData.
        /// </summary>
        protected CombatPresentationData GetData(CombatDataType type)
        {
            return Module.GetCombatPresData(attacker.Name, type);
        }

        protected CombatPresentationData GetData(string presName)
        {
            // An unknown presentation name falls back to the default character combat data instead
            // of returning null.
            return Module.GetData(presName) ?? Module.GetDefaultCombatData(CombatDataType.Character);
        }

        protected virtual void OnHitTiming(float startTime, CombatTargetData defender)
        {
        }

        public override float Build()
        {
            attacker = new CombatTargetData(From);

            var presentationData = GetCombatPresentationData();

            foreach (var defender in Defenders)
            {
                var shot = Module.CreateShot(attacker, defender, presentationData);

                {
                    shot.UseStartBlink = UseStartBlink;
                    // Passes an absolute time, the current duration plus the shot's own hit
                    // offset.
                    OnHitTiming(duration + shot.GetHitTiming(), defender);
                }

                // The next defender's shot is merged at the time returned here, so later defenders
                // start from the updated duration.
                duration = Merge(shot, duration);
            }

            return duration;
        }
    }
}
