/*
 * Three conditions that turn add, move, removal and turn events into lists of executions.
 * ImmutableLeaderHpCondition sets and unsets the ImmutableHp flag on the controller of the card it
 * is attached to. NeighborLinkCondition links two characters and is removed when its holder moves
 * to a slot that does not neighbor its partner; removal also strips the partner's matching link.
 * DamageOverTimeSlotCondition damages whatever character stands in its slot as turns elapse and
 * changes the slot's floor effect. None of them changes the duel directly; only the returned
 * executions do.
 */
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel {
    public class ImmutableLeaderHpCondition : Condition {
        public ImmutableLeaderHpCondition(int sourceId, int conditionId) : base(sourceId, conditionId) {
        }

        /// <summary>
        /// Looks up the card's controller, so the trigger and the flag target the player, not the
        /// card.
        /// </summary>
        public override List<IExecution> ProcessAddCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            var cardDesc = duel.FindCardDesc(id);
            executions.AddRange(this.CreateTriggerExecutions(duel, cardDesc.Controller, true));
            // The trigger is queued before the flag is set, and ProcessRemoveCondition keeps the
            // same order when unsetting it.
            executions.Add(new SetPlayerFlag(cardDesc.Controller, PlayerFlag.ImmutableHp));
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            var cardDesc = duel.FindCardDesc(id);
            executions.AddRange(this.CreateTriggerExecutions(duel, cardDesc.Controller, false));
            executions.Add(new UnsetPlayerFlag(cardDesc.Controller, PlayerFlag.ImmutableHp));
            return executions;
        }

        /// <summary>
        /// Wraps the single trigger execution in a list so both callers can AddRange it.
        /// </summary>
        private List<IExecution> CreateTriggerExecutions(Duel duel, PlayerNo targetPlayerNo, bool isAdd) {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceCardId, this.ConditionId, targetPlayerNo, isAdd));

            return executions;
        }

        public override object Clone() {
            return new ImmutableLeaderHpCondition(this.SourceCardId, this.ConditionId);
        }
    }

    public class NeighborLinkCondition : Condition {
        public NeighborLinkCondition(int sourceId, int conditionId, int linkCharacterId) : base(sourceId, conditionId) {
            this.LinkCharacterId = linkCharacterId;
        }

        [JsonProperty]
        public readonly int LinkCharacterId;

        /// <summary>
        /// Returns an empty list when the destination slot neighbors the partner's slot, so the
        /// link survives the move. If the partner is no longer on the battlefield, or the
        /// destination is not adjacent, it returns the removal executions for this condition.
        /// </summary>
        public override List<IExecution> ProcessMoveCharacter(Duel duel, int id, SlotEnum targetSlotEnum) {
            var executions = new List<IExecution>();
            //이동하려는 슬롯
            var targetSlot = duel.Battlefield.GetSlot(targetSlotEnum);

            //이웃한 대상 슬롯
            var neighborSlot = duel.Battlefield.FindSlot(this.LinkCharacterId);

            //이동하려는 슬롯의 링크 대상 슬롯이 존재하는지 체크
            if (neighborSlot != null) {
                //이동 슬롯에 존재하는 링크 대상 슬롯이 이웃 슬롯인지 체크
                var isNeighborSlot = targetSlot.IsNeighborSlot(neighborSlot);

                //이웃슬롯이면 상태이상 유지
                if (isNeighborSlot == true) {
                    return executions;
                } else {
                    executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
                }

            } else {
                executions.AddRange(ConditionFactory.CreateRemoveConditionExecution(duel, id, this));
            }
            return executions;
        }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            // A null result means the partner has left the battlefield, so only this condition's
            // own trigger is emitted.
            var card = duel.Battlefield.FindCharacter(this.LinkCharacterId);
            //해제될때 자신에게 링크된 대상이 또 해제 효과를 가지고 있는지 확인하고 가지고 있다면해제 실행
            if (card != null) {
                executions.AddRange(RemoveLink(duel, id, card));
            }

            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceCardId, this.ConditionId, id, false));

            return executions;
        }

        /// <summary>
        /// Scans the partner's conditions for a NeighborLinkCondition that points back at sourceId,
        /// then emits its trigger followed by its removal. For example, if card 5 links to 8 and 8
        /// links back to 5, removing 5's link also queues removal of 8's.
        /// </summary>
        private static List<IExecution> RemoveLink(Duel duel, int sourceId, Character linkedCharacter) {
            var executions = new List<IExecution>();
            linkedCharacter.ForeachCondition((condition) => {
                var neighborLinkCondition = condition as NeighborLinkCondition;
                if (neighborLinkCondition != null && neighborLinkCondition.LinkCharacterId == sourceId) {
                    // The trigger uses sourceId as its source rather than the partner condition's
                    // own SourceCardId.
                    executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, sourceId, neighborLinkCondition.ConditionId, linkedCharacter.CardId, false));
                    executions.Add(new RemoveCondition(linkedCharacter.CardId, neighborLinkCondition.ConditionId));
                }
            });
            return executions;
        }

        public override object Clone() {
            return new NeighborLinkCondition(this.SourceCardId, this.ConditionId, this.LinkCharacterId);
        }
    }


    public class DamageOverTimeSlotCondition : SlotCondition {
        public DamageOverTimeSlotCondition(int sourceId, int conditionId, int? duration, int damage, SlotFloorEffect slotFloorEffect) : base(sourceId, conditionId, duration) {
            this.Damage = damage;
            this.SlotFloorEffect = slotFloorEffect;
        }

        public readonly int Damage;
        public readonly SlotFloorEffect SlotFloorEffect;

        public override List<IExecution> ProcessAddCondition(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceId, this.ConditionId, slotEnum, true));
            executions.Add(new SetSlotEffectScript(new List<SlotEnum>() { slotEnum }, SlotFloorEffect));
            // Stores the current ElapsedTurn as the processed turn, so no damage is dealt until
            // ElapsedTurn grows past it.
            executions.Add(new SetSlotConditionProcessTurn(slotEnum, this.ConditionId, this.ElapsedTurn));
            return executions;
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();

            // Acts only when ProcessTurn is set and behind ElapsedTurn, for example ProcessTurn 2
            // with ElapsedTurn 3. It first moves ProcessTurn to 3 so that turn is not handled
            // twice, then deals Damage if a character stands in the slot. A null ProcessTurn skips
            // damage entirely.
            if (this.ProcessTurn.HasValue && this.ProcessTurn.Value < this.ElapsedTurn) {
                executions.Add(new SetSlotConditionProcessTurn(slotEnum, this.ConditionId, this.ElapsedTurn));

                var hitSlot = duel.Battlefield.GetSlot(slotEnum);
                // An empty slot still has its processed turn advanced, so the missed damage is not
                // carried over to a character that arrives later.
                if (hitSlot.GetCharacter() != null) {
                    var character = hitSlot.GetCharacter();
                    var defensiveCardId = character.CardId;
                    executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceId, this.ConditionId, character.CardId, true));
                    executions.Add(new PlayCharacterHitEffect(new List<TargetInfo>() {
                        new TargetInfo(character.Controller, slotEnum, defensiveCardId, character.Name),
                    }));
                    executions.AddRange(DuelCalculator.CreateDamageExecutions(
                        duel,
                        this.SourceId,
                        defensiveCardId,
                        this.Damage,
                        true,
                        AttackedType.SlotDamage,
                        true));
                }
            }
            return executions;
        }


        public override List<IExecution> ProcessRemoveCondition(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var slot = duel.Battlefield.GetSlot(slotEnum);
            var hasSlotFloorEffect = false;
            // Looks for another DamageOverTimeSlotCondition with a different ConditionId on the
            // same slot. If one exists, the removal trigger and the reset to the Normal floor
            // effect are both skipped, so the remaining condition keeps its effect.
            slot.ForeachSlotCondition((slotCondition) => {
                if (slotCondition is DamageOverTimeSlotCondition && slotCondition.ConditionId != this.ConditionId) {
                    hasSlotFloorEffect = true;
                }
            });

            if (hasSlotFloorEffect == false) {
                executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceId, this.ConditionId, slotEnum, false));
                executions.Add(new SetSlotEffectScript(new List<SlotEnum>() { slotEnum }, SlotFloorEffect.Normal));
            }

            return executions;
        }

        public override object Clone() {
            // Duration, ProcessTurn and ElapsedTurn are copied as well, so the clone resumes at
            // the same turn count.
            var slotCondition = new DamageOverTimeSlotCondition(this.SourceId, this.ConditionId, this.Duration, this.Damage, this.SlotFloorEffect);
            slotCondition.ProcessTurn = this.ProcessTurn;
            slotCondition.ElapsedTurn = this.ElapsedTurn;
            return slotCondition;
        }
    }
}
