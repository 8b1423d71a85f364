/*
 * Scripted-duel debug action that removes every character of the acting player with the given name
 * from the battlefield. Validate requires debug use, a scripted duel type and at least one
 * matching slot. Process walks the same slots and handles each character in one of two ways: as a
 * trigger kill, or through the ordinary removal executions built by DuelCalculator.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DuelActionRemoveCharacterScript : DuelActionBase
    {
        [JsonProperty] private readonly string characterName;
        /// <summary>
        /// Selects between the trigger path and the plain removal path below.
        /// </summary>
        [JsonProperty] private readonly bool isTrigger;

        public DuelActionRemoveCharacterScript(PlayerNo playerNo, string characterName, bool isTrigger = false) : base(playerNo)
        {
            this.characterName = characterName;
            this.isTrigger = isTrigger;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            if (!duel.DuelType.IsScripted())
            {
                return false;
            }

            var battlefield = duel.Battlefield;
            var slots = battlefield.FindSlots(playerNo, characterName);
            if (slots.Count <= 0)
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var battlefield = duel.Battlefield;
            var slots = battlefield.FindSlots(playerNo, characterName);
            foreach (var s in slots)
            {
                Character character = s.GetCharacter();
                if (isTrigger)
                {
                    // Instead of removing the character directly, HP is set to zero and an attack
                    // result of type Trigger with no source is recorded for it.
                    var attackedResult = new CharacterAttackedResult(AttackedType.Trigger, null, 99999, false);
                    executions.Add(new SetCharacterHp(character.CardId, 0, 0, false, false));
                    executions.Add(new SetCharacterAttackedResult(character.CardId, attackedResult, playerNo));
                }
                else
                {
                    // The shared removal helper is given AttackedType.None, unlike the Trigger
                    // type used on the other path.
                    executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, character, playerNo, AttackedType.None));
                }
            }

            return executions;
        }
    }
}
