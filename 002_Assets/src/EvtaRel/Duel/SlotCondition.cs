/*
 * Defines the base for conditions attached to a board slot: source and condition ids, an optional
 * duration, a condition type, and mutable turn counters. Virtual hooks for slot events each return
 * a new empty execution list, so subclasses override only the events they react to.
 * SlotShieldCondition overrides no hook; it differs from the base only in its fixed Normal type
 * and its Clone.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace EvtaRel.Duel {
    public abstract class SlotCondition : ICloneable {
        /// <summary>
        /// Newtonsoft.Json builds instances through this constructor, matching its parameter names
        /// to the JSON property names.
        /// </summary>
        [JsonConstructor]
        protected SlotCondition(int sourceId, int conditionId, int? duration, ConditionType conditionType = ConditionType.Normal) {
            SourceId = sourceId;
            ConditionId = conditionId;
            Duration = duration;
            // Every new instance starts with no ProcessTurn and zero ElapsedTurn, whatever state
            // it is created from.
            ProcessTurn = null;
            ElapsedTurn = 0;
            ConditionType = conditionType;
        }

        public readonly int ConditionId;
        public readonly int? Duration;
        public readonly int SourceId;
        public readonly ConditionType ConditionType;
        public int ElapsedTurn { get; set; }
        public int? ProcessTurn { get; set; }

        public abstract object Clone();

        /// <summary>
        /// A fresh list is returned on each call, so callers may AddRange or append to it without
        /// affecting other calls.
        /// </summary>
        public virtual List<Execution.IExecution> ProcessAddCondition(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }

        public virtual List<Execution.IExecution> ProcessCharacterEnterSlot(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }

        public virtual List<Execution.IExecution> ProcessEndTurnBeginPhase(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }

        public virtual List<Execution.IExecution> ProcessRemoveCondition(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }

        public virtual List<Execution.IExecution> ProcessRecoverCondition(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }

        public virtual List<Execution.IExecution> ProcessSlotDamage(Duel duel, SlotEnum slotEnum) {
            return new List<Execution.IExecution>();
        }
    }

    public class SlotShieldCondition : SlotCondition {
        public SlotShieldCondition(int sourceId, int conditionId, int? duration)
            : base(sourceId, conditionId, duration, ConditionType.Normal) {
        }

        public override object Clone() {
            // The constructor resets both counters, so Clone copies them back afterwards to keep
            // the copy's turn progress.
            return new SlotShieldCondition(SourceId, ConditionId, Duration) {
                ElapsedTurn = ElapsedTurn,
                ProcessTurn = ProcessTurn
            };
        }
    }
}
