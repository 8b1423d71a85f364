/*
 * Debug-only action that hits one randomly chosen character slot on the opponent's side for a
 * fixed amount of damage. Validate requires debug use, an AI player for the acting side and at
 * least one slot on the opposite side. Process repeats the slot query, picks an index uniformly,
 * and returns a hit effect followed by the damage executions.
 */
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.AI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class RandomEnemyDamageActionScript : DuelActionBase
    {
        public readonly int damage;

        public RandomEnemyDamageActionScript(PlayerNo playerNo, int damage) : base(playerNo)
        {
            this.damage = damage;
        }

        public override bool Validate(Duel duel)
        {

            if (!duel.IsDebugUsable)
                return false;

            if (duel.GetAIPlayer(playerNo) == null)
                return false;

            var slots = duel.Battlefield.GetCharacterSlots(playerNo.GetOppositePlayerNo());
            if (slots.Count <= 0)
                return false;

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var slots = duel.Battlefield.GetCharacterSlots(playerNo.GetOppositePlayerNo());
            Random rnd = new Random();

            // The upper bound of Next is exclusive, so with 3 slots the index is 0, 1 or 2.
            int randomIndex = rnd.Next(0, slots.Count);
            Slot slot = slots[randomIndex];
            Character character = slot.GetCharacter();

            executions.Add(new PlayCharacterHitEffect(new List<TargetInfo> { new TargetInfo(character.Controller, slot.SlotEnum, character.CardId, character.Name) }));
            executions.AddRange(DuelCalculator.CreateDamageExecutions(duel, null, character.CardId, damage, true, AttackedType.Trigger,true));

            return executions;
        }
    }
}
