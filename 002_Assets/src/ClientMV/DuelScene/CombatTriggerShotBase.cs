/*
 * Base for trigger presentations where one slot attacks several targets in turn. The constructors
 * turn target slots or leaders into defender snapshots. Build then snapshots the attacker and asks
 * the subclass for presentation data. It creates one combat shot per defender through the lazily
 * found factory and appends each after the previous, so they play back to back.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
    public abstract class CombatTriggerShotBase : TriggerShotBase
    {
        public readonly Slot From;

        private CombatTargetData attacker;
        private CombatShotFactory module;

        protected readonly List<CombatTargetData> Defenders = new List<CombatTargetData>();

        protected abstract CombatPresentationData GetCombatPresentationData();

        protected CombatTriggerShotBase(TriggerPresentationData trigger, Slot from,
            List<Slot> targets, bool playRedBlink = true)
            : base(trigger)
        {
            From = from;
            foreach (var t in targets)
            {
                Defenders.Add(new CombatTargetData(t).PlayRedBlinkFlag(playRedBlink));
            }
        }

        protected CombatTriggerShotBase(TriggerPresentationData trigger, Slot from, List<Leader> targets)
            : base(trigger)
        {
            From = from;
            foreach (var t in targets)
            {
                Defenders.Add(new CombatTargetData(t));
            }
        }

        private CombatShotFactory Module
        {
            // Found on first use and cached in module.
            get { return module ?? (module = GameSystem.FindModule<CombatShotFactory>()); }
        }

        public bool UseStartBlink { get; set; }

        /// <summary>
        /// Looks up by attacker name, so it works only after Build has set attacker, for example
        /// from inside GetCombatPresentationData.
        /// </summary>
        protected CombatPresentationData GetData(CombatDataType type)
        {
            return Module.GetCombatPresData(attacker.Name, type);
        }

        protected CombatPresentationData GetData(string presName)
        {
            // Falls back to the default character combat data when the named entry is missing.
            return Module.GetData(presName) ?? Module.GetDefaultCombatData(CombatDataType.Character);
        }

        protected virtual void OnHitTiming(float startTime, CombatTargetData defender){ }

        public override float Build()
        {
            attacker = new CombatTargetData(From);
            var data = GetCombatPresentationData();

            foreach (var defender in Defenders)
            {
                var shot = Module.CreateShot(attacker, defender, data);
                shot.UseStartBlink = UseStartBlink;
                // The hook receives the absolute hit time: with duration 1.5 and a shot hit timing
                // of 0.8, it gets 2.3.
                OnHitTiming(duration + shot.GetHitTiming(), defender);
                duration = Merge(shot, duration);
            }

            return duration;
        }
    }
}
