/*
 * Models a board condition whose effect covers a set of slots, plus a family of attack buffs that
 * follow a source card's position. The base AreaCondition holds the identifiers, the covered slot
 * list, an optional duration and a turn counter. Each of its event hooks returns an empty list of
 * executions, so subclasses override only the events they react to. EnhanceAttackBySourcePosition
 * turns slot membership into three executions per card: a trigger record, an attack change and an
 * effect-character flag. These are added when a card comes inside the area and reversed when it
 * leaves or when the condition is removed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel {
    /// <summary>
    /// 適応範囲が一定の状態の処理を取り扱うコンディションクラス
    /// </summary>
    public class AreaCondition : System.ICloneable {
        [JsonProperty]
        public readonly int SourceId;
        /// <summary>
        /// Passed together with SourceId to every trigger execution, and on its own to
        /// SetAreaConditionEffectCharacter, to identify this condition.
        /// </summary>
        [JsonProperty]
        public readonly int ConditionId;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly List<SlotEnum> Area;
        [JsonProperty]
        public readonly int? Duration;
        public int ElapsedTurn { set; get; }
        /// <summary>
        /// Membership here decides, in UpdateAreaCondition, whether a card already holds the buff;
        /// the constructor starts it empty.
        /// </summary>
        [JsonProperty]
        public List<int> EffectCardList { set; get; }  // 効果が発動しているキャラクターIDリスト


        #region 主な処理

        /// <summary>
        /// Delegates to the full constructor with a null duration.
        /// </summary>
        public AreaCondition(int sourceId, int conditionId, List<SlotEnum> area) : this(sourceId, conditionId, area, null) {
        }

        /// <summary>
        /// Json.NET uses this overload and matches parameters by name; whichever constructor runs,
        /// ElapsedTurn starts at 0 and EffectCardList starts empty.
        /// </summary>
        [JsonConstructor]
        public AreaCondition(int sourceId, int conditionId, List<SlotEnum> area, int? duration) {
            SourceId = sourceId;
            ConditionId = conditionId;
            Area = area;
            Duration = duration;
            ElapsedTurn = 0;
            EffectCardList = new List<int>();
        }

        /// <summary>
        /// Base hooks do nothing and return a fresh empty list, so callers can append the result
        /// without a null check.
        /// </summary>
        public virtual List<IExecution> ProcessAddCondition(Duel duel) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessCharacterMove(Duel duel, int targetId, SlotEnum afterSlotEnum) {
            return new List<IExecution>();
        }

        /// <summary>
        /// キャラクターが登場したタイミングで実行する処理
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public virtual List<IExecution> ProcessCharacterEnter(Duel duel, int targetId) {
            return new List<IExecution>();
        }

        /// <summary>
        /// キャラクターが退場したタイミングで実行する処理
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="targetId"></param>
        /// <returns></returns>
        public virtual List<IExecution> ProcessCharacterLeave(Duel duel, int targetId) {
            return new List<IExecution>();
        }

        /// <summary>
        /// キャラクターが登場した後に実行する処理
        /// </summary>
        public virtual List<IExecution> ProcessAfterCharacterEnter(Duel duel, int targetId) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessTurnBeginPhase(Duel duel) {
            return new List<IExecution>();
        }

        /// <summary>
        /// 対象枠が（ソース枠を起点としたときに）適応範囲内かどうかを確認する
        /// </summary>
        /// <param name="duel"></param>
        /// <param name="sourceSlot"></param>
        /// <param name="slot"></param>
        /// <param name="targetCardId"></param>
        /// <returns></returns>
        public virtual bool IsInside(Duel duel, Slot sourceSlot, Slot slot, int targetCardId) {
            // The base rule ignores the source slot, the duel and the card: a slot is inside only
            // if its SlotEnum appears in Area.
            return Area.Contains(slot.SlotEnum);
        }

        public virtual List<IExecution> ProcessRemoveCondition(Duel duel) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> ProcessRemoveTriggerCondition(Duel duel) {
            return new List<IExecution>();
        }

        public virtual List<IExecution> UpdateAreaCondition(Duel duel) {
            return new List<IExecution>();
        }

        /// <summary>
        /// The copy shares the same Area list instance and gets a new, empty EffectCardList from
        /// the constructor; ElapsedTurn is the only value carried over beyond the constructor
        /// arguments.
        /// </summary>
        public virtual object Clone() {
            var condition = new AreaCondition(SourceId, ConditionId, Area, Duration);
            condition.ElapsedTurn = ElapsedTurn;
            return condition;
        }

        #endregion 主な処理
    }

    /// <summary>
    /// 指定された場所によって攻撃力を強化し、さらに状態を変更する抽象クラス
    /// </summary>
    public abstract class EnhanceAttackBySourcePosition : EnhanceBySourcePosition {
        /// <summary>
        /// Added when a card enters the area and subtracted when it leaves, so one full enter/leave
        /// cycle nets to zero.
        /// </summary>
        [JsonProperty]
        protected readonly int AttackEnhance;


        #region 主な処理

        protected EnhanceAttackBySourcePosition(int sourceId, int conditionId, int mainTargetId, int attackEnhance)
            : base(sourceId, conditionId, mainTargetId) {
            AttackEnhance = attackEnhance;
        }

        /// <summary>
        /// Compares the slot test with whether the card is already listed. Inside but not listed
        /// queues an Add trigger, +AttackEnhance and a flag set to true. Outside but listed queues
        /// a Remove trigger, -AttackEnhance and a flag set to false. The other two cases return an
        /// empty list. With AttackEnhance 3, a card moving into range gets +3 once, and repeated
        /// calls while it stays listed add nothing. EffectCardList is not edited here, so the
        /// checks read membership as it was before these executions run.
        /// </summary>
        public override List<IExecution> UpdateAreaCondition(Duel duel, Slot sourceSlot, Slot targetSlot, int targetCardId) {
            var executions = new List<IExecution>();
            if(IsInside(duel, sourceSlot, targetSlot, targetCardId) && !EffectCardList.Contains(targetCardId)) {
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, targetCardId, ConditionStatus.Add));
                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, targetCardId, AttackEnhance, true));

                // アクティブエフェクトの状態を更新する
                executions.Add(new SetAreaConditionEffectCharacter(ConditionId, targetCardId, true));
            } else if(!IsInside(duel, sourceSlot, targetSlot, targetCardId) && EffectCardList.Contains(targetCardId)) {
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, targetCardId, ConditionStatus.Remove));
                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, targetCardId, -AttackEnhance, true));

                // アクティブエフェクトの状態を更新する
                executions.Add(new SetAreaConditionEffectCharacter(ConditionId, targetCardId, false));
            }

            return executions;
        }

        /// <summary>
        /// Undoes the buff for each card still in EffectCardList. For each one it queues a Remove
        /// trigger, -AttackEnhance and a flag reset, in the same order UpdateAreaCondition uses
        /// when a card leaves.
        /// </summary>
        public override List<IExecution> ProcessRemoveCondition(Duel duel) {
            var executions = new List<IExecution>();
            foreach(var targetId in EffectCardList) {
                var targetCharacter = duel.Battlefield.FindCharacter(targetId);
                // A card at 0 HP or below gets none of the three executions, so its trigger,
                // attack value and flag are left as they are.
                if(targetCharacter.GetHp() <= 0) {
                    // 死んだキャラクターの場合は削除しない
                    continue;
                }
                
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, targetId, ConditionStatus.Remove));
                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, targetId, -AttackEnhance, true));

                // アクティブエフェクトの状態を更新する
                executions.Add(new SetAreaConditionEffectCharacter(ConditionId, targetId, false));
            }

            return executions;
        }
        #endregion 主な処理
    }
}
