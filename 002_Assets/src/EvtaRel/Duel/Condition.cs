/*
 * Base for conditions held by a character. Each hook returns executions for the caller to run
 * instead of changing state itself. The base hooks return empty lists, so a subclass overrides
 * only the events it reacts to. A condition carries its source, its id, an optional duration and a
 * type. ElapsedTurn and ProcessTurn are mutable counters that the shown subclasses copy by hand in
 * Clone, and expiry compares ElapsedTurn with Duration.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 캐릭터에 걸리는 상태. 상태가 걸리고(Add), 풀리고(Remove), 턴이 지나거나 공격받을 때 처리할 Execution 을 돌려준다.
    /// id 는 상태가 걸린 캐릭터의 CardId.
    /// </summary>
    public abstract class Condition : ICloneable {
        [JsonConstructor]
        protected Condition(int sourceCardId, int conditionId, int? duration = null, ConditionType conditionType = ConditionType.Normal) {
            SourceCardId = sourceCardId;
            ConditionId = conditionId;
            Duration = duration;
            ConditionType = conditionType;
            // Every condition starts with ElapsedTurn 0 and ProcessTurn null, whatever state it is
            // later restored into.
            ElapsedTurn = 0;
            ProcessTurn = null;
        }

        [JsonProperty]
        public readonly int SourceCardId;

        [JsonProperty]
        public readonly int ConditionId;

        [JsonProperty]
        public readonly int? Duration;

        [JsonProperty]
        public readonly ConditionType ConditionType;

        /// <summary>
        /// SourceId is an alias of SourceCardId. Slot conditions use it for their source id.
        /// </summary>
        public int SourceId {
            get { return SourceCardId; }
        }

        public int ElapsedTurn { get; set; }

        public int? ProcessTurn { get; set; }

        /// <summary>
        /// 이 상태가 마지막으로 영향을 준 대상들 (연출용)
        /// </summary>
        public List<TargetInfo> ConditionTargetList { get; set; }

        /// <summary>
        /// 지속 턴이 다 되었는지
        /// </summary>
        public bool IsExpired {
            // With Duration 2, the condition is expired once ElapsedTurn reaches 2. A null
            // Duration never expires.
            get { return Duration.HasValue && ElapsedTurn >= Duration.Value; }
        }

        public abstract object Clone();

        public virtual List<IExecution> ProcessAddCondition(Duel duel, int id) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessRemoveTriggerCondition(Duel duel, int id) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessRecoverCondition(Duel duel, int id) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessEndTurnBeginPhase(Duel duel, int id) {
            return new List<IExecution>();
        }

        /// <summary>
        /// Because damage is passed by ref, an override can change the incoming damage. The base
        /// version leaves it unchanged.
        /// </summary>
        public virtual List<IExecution> ProcessAttacked(Duel duel, int id, int? attackerId, AttackedType attackedType, ref int damage) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessMoveCharacter(Duel duel, int id, SlotEnum targetSlotEnum) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessMatched(Duel duel, int id) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessJustSlotEntered(Duel duel, int id) {
            return new List<IExecution>();
        }
    }
}
