/*
 * Debug action that walks a list of slots and appends damage executions from
 * DuelCalculator.CreateDamageExecutions for each slot that holds a character. It uses one fixed
 * damage value and AttackedType.SlotDamage. An optional filter limits it to characters this
 * action's player controls.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class DamageCharactersOnSlotsScript : DuelActionBase
    {
        /// <summary>
        /// StringEnumConverter makes each listed slot serialize by its enum name rather than its
        /// number.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        readonly List<SlotEnum> slotEnums;
        [JsonProperty] readonly int damage;
        [JsonProperty] readonly bool onlyPlayer;
        public DamageCharactersOnSlotsScript(PlayerNo playerNo, List<SlotEnum> slotEnums, int damage, bool onlyPlayer = false) : base(playerNo)
        {
            this.slotEnums = slotEnums;
            this.damage = damage;
            this.onlyPlayer = onlyPlayer;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();
            foreach (var slotEnum in slotEnums)
            {
                var slot = duel.Battlefield.GetSlot(slotEnum);
                var character = slot.GetCharacter();
                // Empty slots are skipped. A slot listed twice yields two sets of damage
                // executions, because nothing removes duplicates.
                if (character == null) continue;
                // When onlyPlayer is set, characters controlled by the other player are left
                // alone.
                if (this.onlyPlayer && character.Controller != this.playerNo) continue;
                // Executions are appended per character in list order, with null as the first
                // argument and true as the flag.
                ret.AddRange(DuelCalculator.CreateDamageExecutions(duel, null, character.CardId, this.damage, true, AttackedType.SlotDamage));
            }
            return ret;
        }
    }
}
