/*
 * Conditions that each carry one integer counter, StackCount, plus an optional ceiling,
 * StackMaxCount, all derived from the abstract StackCondition. Most subclasses only store the
 * counter and copy it in Clone. The knockout, discard and move marks reset it to 0 at the start of
 * the end-turn phase through SetStackConditionValue, addressed by source card and condition id.
 * SynergyCondition also lowers the owner's team synergy by one when removed and re-registers its
 * synergy on recover.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    // 수치를 하나 저장하는 범용 condition입니다.
    public abstract class StackCondition : Condition {
        [JsonConstructor]
        protected StackCondition(int sourceCardId, int conditionId, int? stackMaxCount)
            : base(sourceCardId, conditionId) {
            StackMaxCount = stackMaxCount;
            // The counter always starts at 0 here; subclasses that take an initial count overwrite
            // it after this base constructor runs.
            StackCount = 0;
        }

        /// <summary>
        /// The knockout, discard, damage-save, resource-acquire and synergy marks always pass null
        /// here; the move and resource-destroy marks default to 0 when no value is given.
        /// </summary>
        [JsonProperty]
        public readonly int? StackMaxCount;

        /// <summary>
        /// [JsonProperty] lets Json.NET restore the counter after the constructor has reset it to
        /// 0.
        /// </summary>
        [JsonProperty]
        public int StackCount { get; set; }
    }

    public class ResourceStackCondition : StackCondition {
        [JsonConstructor]
        public ResourceStackCondition(int sourceCardId, int conditionId, int? stackMaxCount)
            : base(sourceCardId, conditionId, stackMaxCount) {
        }

        public override object Clone()
        {
            // Clone passes only the ceiling through the constructor, which zeroes the counter, so
            // StackCount must be copied afterwards.
            ResourceStackCondition condition = new ResourceStackCondition(SourceCardId, ConditionId, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    // 기절 누적 계수 condition입니다.
    public class KnockoutMarkCondiiton : StackCondition {
        /// <summary>
        /// knockoutCount seeds StackCount after the base constructor has set it to 0, and no
        /// ceiling is given.
        /// </summary>
        public KnockoutMarkCondiiton(int sourceCardId, int conditionId, string target, int knockoutCount)
            : base(sourceCardId, conditionId, null) {
            Target = target;
            StackCount = knockoutCount;
        }

        public readonly string Target;

        /// <summary>
        /// At the start of the end-turn phase the counter is set back to 0. The execution names the
        /// source card and condition id rather than the holder id.
        /// </summary>
        public override System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution> ProcessEndTurnBeginPhase(EvtaRel.Duel.Duel duel, int id) {
            var executions = new System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution>();
            executions.Add(new EvtaRel.Duel.Execution.SetStackConditionValue(SourceCardId, ConditionId, 0));
            return executions;
        }

        public override object Clone()
        {
            // The count goes in through the constructor and is then assigned again with the same
            // value.
            var condition = new KnockoutMarkCondiiton(SourceCardId, ConditionId, Target, StackCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    // StackCount가 최종 discard된 카드 개수임.
    public class DiscardMarkCondition : StackCondition {
        /// <summary>
        /// Same shape as the knockout mark: discardCount seeds the counter, which also resets to 0
        /// at the start of the end-turn phase.
        /// </summary>
        public DiscardMarkCondition(int sourceCardId, int conditionId, string target, int discardCount)
            : base(sourceCardId, conditionId, null) {
            Target = target;
            StackCount = discardCount;
        }

        public readonly string Target;

        public override System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution> ProcessEndTurnBeginPhase(EvtaRel.Duel.Duel duel, int id) {
            var executions = new System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution>();
            executions.Add(new EvtaRel.Duel.Execution.SetStackConditionValue(SourceCardId, ConditionId, 0));
            return executions;
        }

        public override object Clone()
        {
            var condition = new DiscardMarkCondition(SourceCardId, ConditionId, Target, StackCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    /// <summary>
    /// A counter with no ceiling and no hooks. It starts at 0, and nothing in this class changes
    /// it.
    /// </summary>
    public class DamageSaveCondition : StackCondition {
        public DamageSaveCondition(int sourceCardId, int conditionId)
            : base(sourceCardId, conditionId, null) {
            StackCount = 0;
        }

        public override object Clone()
        {
            // The object initializer restores the counter after the constructor has zeroed it.
            return new DamageSaveCondition(SourceCardId, ConditionId) {
                StackCount = StackCount
            };
        }
    }

    public class MoveMarkCondition : StackCondition {
        /// <summary>
        /// When stackMaxCount is omitted the ceiling is 0, not null; a null passed explicitly is
        /// kept as null.
        /// </summary>
        [JsonConstructor]
        public MoveMarkCondition(int sourceCardId, int conditionId, System.Collections.Generic.List<PlayerNo> playerList, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, stackMaxCount) {
            PlayerList = playerList;
        }

        /// <summary>
        /// readonly only fixes the reference: Clone hands the same list to the copy, so its
        /// contents are shared.
        /// </summary>
        [JsonProperty]
        public readonly System.Collections.Generic.List<PlayerNo> PlayerList;

        /// <summary>
        /// The OnMove and AfterMove subclasses inherit this, so all three reset their counter to 0
        /// at the start of the end-turn phase.
        /// </summary>
        public override System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution> ProcessEndTurnBeginPhase(EvtaRel.Duel.Duel duel, int id) {
            var executions = new System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution>();
            executions.Add(new EvtaRel.Duel.Execution.SetStackConditionValue(SourceCardId, ConditionId, 0));
            return executions;
        }

        public override object Clone()
        {
            MoveMarkCondition condition = new MoveMarkCondition(SourceCardId, ConditionId, PlayerList, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    /// <summary>
    /// Adds nothing but its type, plus its own Clone so that copies keep that type.
    /// </summary>
    public class OnMoveMarkCondition : MoveMarkCondition {
        [JsonConstructor]
        public OnMoveMarkCondition(int sourceCardId, int conditionId, System.Collections.Generic.List<PlayerNo> playerList, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, playerList, stackMaxCount) {
        }

        public override object Clone()
        {
            OnMoveMarkCondition condition = new OnMoveMarkCondition(SourceCardId, ConditionId, PlayerList, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    public class AfterMoveMarkCondition : MoveMarkCondition {
        [JsonConstructor]
        public AfterMoveMarkCondition(int sourceCardId, int conditionId, System.Collections.Generic.List<PlayerNo> playerList, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, playerList, stackMaxCount) {
        }

        public override object Clone()
        {
            AfterMoveMarkCondition condition = new AfterMoveMarkCondition(SourceCardId, ConditionId, PlayerList, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    /// <summary>
    /// Resource-destroy mark: a counter with a ceiling that defaults to 0 and no hooks. The On and
    /// After subclasses below differ only by type.
    /// </summary>
    public class ResourceDestroyMarkCondition : StackCondition {
        [JsonConstructor]
        public ResourceDestroyMarkCondition(int sourceCardId, int conditionId, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, stackMaxCount) {
        }

        public override object Clone()
        {
            ResourceDestroyMarkCondition condition = new ResourceDestroyMarkCondition(SourceCardId, ConditionId, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    public class OnResourceDestroyMarkCondition : ResourceDestroyMarkCondition {
        [JsonConstructor]
        public OnResourceDestroyMarkCondition(int sourceCardId, int conditionId, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, stackMaxCount) {
        }

        public override object Clone()
        {
            OnResourceDestroyMarkCondition condition = new OnResourceDestroyMarkCondition(SourceCardId, ConditionId, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    public class AfterResourceDestroyMarkCondition : ResourceDestroyMarkCondition {
        [JsonConstructor]
        public AfterResourceDestroyMarkCondition(int sourceCardId, int conditionId, int? stackMaxCount = 0)
            : base(sourceCardId, conditionId, stackMaxCount) {
        }

        public override object Clone()
        {
            AfterResourceDestroyMarkCondition condition = new AfterResourceDestroyMarkCondition(SourceCardId, ConditionId, StackMaxCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }

    // 자원획득 누적 condition입니다.
    public class AcquireResourceMarkCondition : StackCondition {
        /// <summary>
        /// addCount seeds the counter and defaults to 0; Target is kept as given.
        /// </summary>
        public AcquireResourceMarkCondition(int sourceCardId, int conditionId, string target, int addCount = 0)
            : base(sourceCardId, conditionId, null) {
            Target = target;
            StackCount = addCount;
        }

        public readonly string Target;

        public override object Clone()
        {
            var condition = new AcquireResourceMarkCondition(SourceCardId, ConditionId, Target, StackCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }


    // 시너지 수치를 저장하는 condition입니다. 따로 Add나 Remove같이 해줄 필요는 없고, 그냥 존재만 해주면 됩니다.
    // 해당 condition이 SetSynergy executions에 의해 필드에 등록되어 있을 때
    // 해당 condition이 보유한 캐릭터가 죽으면 그 캐릭터 시너지도 사라집니다.
    public class SynergyCondition : StackCondition {
        /// <summary>
        /// Team names the synergy group, and addCount seeds StackCount.
        /// </summary>
        [JsonConstructor]
        public SynergyCondition(int sourceCardId, int conditionId, string team, int addCount = 0)
            : base(sourceCardId, conditionId, null) {
            Team = team;
            StackCount = addCount;
        }

        public readonly string Team;

        /// <summary>
        /// The decrement is a fixed 1 and does not depend on StackCount.
        /// </summary>
        public override System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution> ProcessRemoveCondition(EvtaRel.Duel.Duel duel, int id) {
            var executions = new System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution>();
            Character character = duel.Battlefield.FindCharacter(id);
            PlayerNo player = character.Owner;
            executions.Add(new EvtaRel.Duel.Execution.AddPlayerSynergy(player, Team, -1)); // id에서 플레이어를 찾아서 Synergy수치를 1 깎습니다.
            return executions;
        }

        public override System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution> ProcessRecoverCondition(EvtaRel.Duel.Duel duel, int id) {
            var executions = new System.Collections.Generic.List<EvtaRel.Duel.Execution.IExecution>();
            // Only counts above 1 are re-registered. With StackCount 1, recover emits nothing;
            // with 3, it emits a SetSynergy carrying 3 for the holder's controller.
            if (StackCount > 1) {
                // Recover takes the player from Controller, whereas removal takes Owner.
                PlayerNo player = duel.Battlefield.FindCharacter(id).Controller;
                executions.Add(new EvtaRel.Duel.Execution.SetSynergy(id, ConditionId, StackCount, player, Team, true));
            }
            return executions;
        }

        public override object Clone()
        {
            SynergyCondition condition = new SynergyCondition(SourceCardId, ConditionId, Team, StackCount);
            condition.StackCount = StackCount;
            return condition;
        }
    }
}
