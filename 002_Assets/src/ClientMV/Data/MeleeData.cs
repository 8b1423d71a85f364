/*
 * Holds melee attack settings per MeleeAttackType, along with the type currently selected. JSON
 * supplies both as strings, and the constructor turns them into enum values through the base class
 * parsers, falling back to MeleeAttackType.Default for the selection. CurrentMeleeData reads and
 * writes the entry for that selection, and the default dictionary comes from the card named
 * "Default".
 */
using System.Collections.Generic;
using IxmeZa;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ClientMV.Data
{
    public class MeleeData : SelectableDataContainer<MeleeAttackType, MeleeAttack>
    {
        [JsonConstructor]
        public MeleeData(string meleeAttackType, Dictionary<string, MeleeAttack> meleeDataDictionary)
        {
            MeleeAttackType = TryToParse(meleeAttackType, MeleeAttackType.Default);
            MeleeDataDictionary = TryToParseDictionary(meleeDataDictionary);
        }

        [CustomLabel("밀리 캐릭터 타입")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MeleeAttackType MeleeAttackType { get; private set; }

        [Visible("")]
        [JsonProperty]
        public Dictionary<MeleeAttackType, MeleeAttack> MeleeDataDictionary { get; private set; }

        [LineHeader("현재 공격 데이터", false, "#B4B4B499", "#ffffff20")]
        [JsonIgnore]
        public MeleeAttack CurrentMeleeData
        {
            get => GetData(MeleeAttackType);
            set
            {
                // Assigning stores the value under the selected type, adding the entry if it is
                // absent or replacing it if it exists.
                MeleeDataDictionary[MeleeAttackType] = value;
            }
        }

        protected override Dictionary<MeleeAttackType, MeleeAttack> GetDictioanry()
        {
            return MeleeDataDictionary;
        }

        protected override Dictionary<MeleeAttackType, MeleeAttack> GetDefaultDictioanry()
        {
            CardPresentationData data = DB.CardDataRepository.GetCardPresentationData("Default");
            return data.Common.MeleeData.MeleeDataDictionary;
        }
    }
}
