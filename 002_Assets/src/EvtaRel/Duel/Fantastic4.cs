/*
 * Two linked conditions where removing one also undoes the partner's side of the link. Each stores
 * the other's card id. Removing a DevilDinosaurCondition reverses the linked moongirl's HP boost
 * and clears her link. Removing a MoongirlCondition fires the devil dinosaur's trigger and resets
 * its condition to leader damage on, with no link. Both return executions instead of changing
 * state directly, and Clone copies the link fields.
 */
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel {
    public class DevilDinosaurCondition : Condition {
        public DevilDinosaurCondition(int sourceId, int conditionId) : base(sourceId, conditionId) {
            // New instances start with leader damage on; SetDevilDinosaurConditionValue can turn
            // it off later.
            this.IsLeaderDamage = true;
        }

        [JsonProperty]
        public bool IsLeaderDamage { get; set; }

        [JsonProperty]
        public int? MoongirlId { get; set; }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceCardId, this.ConditionId, id, false));
            if (this.MoongirlId.HasValue) {
                var moongirl = duel.Battlefield.FindCharacter(this.MoongirlId.Value);
                if (moongirl != null) {
                    var moongirlCondition = moongirl.GetCondition<MoongirlCondition>();
                    // With isIncrease false, HpEnhance is negated, so a moongirl with HpEnhance 3
                    // gets -3, which reverses her boost.
                    executions.AddRange(moongirlCondition.ProcessHpEnhanceExecution(duel, moongirl.CardId, isIncrease: false));
                    executions.Add(new SetMoongirlConditionValue(moongirl.CardId));
                }
            }

            return executions;
        }

        public override object Clone() {
            var condition = new DevilDinosaurCondition(this.SourceCardId, this.ConditionId);
            condition.IsLeaderDamage = this.IsLeaderDamage;
            condition.MoongirlId = this.MoongirlId;
            return condition;
        }
    }

    public class MoongirlCondition : Condition {
        public MoongirlCondition(int sourceId, int conditionId, int hpEnhance) : base(sourceId, conditionId) {
            this.HpEnhance = hpEnhance;
        }

        [JsonProperty]
        public readonly int HpEnhance;

        [JsonProperty]
        public int? DevilDinosaurId { get; set; }

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.SourceCardId, this.ConditionId, id, false));
            if (this.DevilDinosaurId.HasValue) {
                var devilDinosaur = duel.Battlefield.FindCharacter(this.DevilDinosaurId.Value);
                if (devilDinosaur != null) {
                    // Uses the devil dinosaur's id as both source and target, together with this
                    // condition's ConditionId.
                    executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, this.DevilDinosaurId.Value, this.ConditionId, this.DevilDinosaurId.Value, false));
                    // Passing no moongirl id clears MoongirlId, and true restores leader damage.
                    executions.Add(new SetDevilDinosaurConditionValue(this.DevilDinosaurId.Value, true));
                }
            }

            return executions;
        }

        public List<IExecution> ProcessHpEnhanceExecution(Duel duel, int id, bool isIncrease) {
            var executions = new List<IExecution>();
            // For HpEnhance 2, isIncrease true gives +2 and false gives -2. The same signed value
            // goes to the calculator's executions and to EnhanceAttackAndHpExecution, with an
            // attack change of 0.
            var hpEnhance = isIncrease ? this.HpEnhance : -this.HpEnhance;
            executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, id, hpEnhance, false));
            executions.Add(new EnhanceAttackAndHpExecution(id, 0, hpEnhance));

            return executions;
        }

        public override object Clone() {
            var condition = new MoongirlCondition(this.SourceCardId, this.ConditionId, this.HpEnhance);
            condition.DevilDinosaurId = this.DevilDinosaurId;
            return condition;
        }
    }
}
