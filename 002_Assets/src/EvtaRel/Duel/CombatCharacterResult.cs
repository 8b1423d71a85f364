/*
 * An immutable snapshot of one combatant after an exchange: card id and name, slot, the damage
 * value from the calculation, and the resulting HP. The second constructor reads these from the
 * slot's current character and a DuelCalculatedDamage. It throws if the slot is empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel {
    /// <summary>
    /// 전투에 참가한 캐릭터 한 명의 결과 (입힌 데미지와 남은 HP)
    /// </summary>
    public class CombatCharacterResult {
        [JsonProperty]
        public readonly int CardID;
        [JsonProperty]
        public readonly string CardName;
        /// <summary>
        /// StringEnumConverter writes the slot by member name, so renaming SlotEnum members changes
        /// what is serialized and read back.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int Damage;
        [JsonProperty]
        public readonly int Hp;

        [JsonConstructor]
        public CombatCharacterResult(int cardID, string cardName, SlotEnum slotEnum, int damage, int hp) {
            CardID = cardID;
            CardName = cardName;
            SlotEnum = slotEnum;
            Damage = damage;
            Hp = hp;
        }

        /// <summary>
        /// 슬롯의 캐릭터가 calculatedDamage 를 받은 결과
        /// </summary>
        public CombatCharacterResult(Slot slot, DuelCalculatedDamage calculatedDamage)
            : this(slot.GetCharacter().CardId, slot.GetCharacter().Name, slot.SlotEnum, calculatedDamage.damage, calculatedDamage.resultHp) {
        }
    }
}
