/*
 * Names one effect target by player, optional slot, optional character id and display name. The
 * kind of target is not stored but inferred from which optional fields are set, and the Slot-based
 * factories turn board slots into such targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 효과의 대상. 캐릭터(슬롯 + CardId), 빈 슬롯, 리더(플레이어) 중 하나를 가리킨다.
    /// </summary>
    public class TargetInfo : ICloneable
    {
        public enum Type
        {
            NonTarget,
            Character,
            Slot,
            Leader,
            Hero,
        }

        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly PlayerNo PlayerNo;

        /// <summary>
        /// Null for a leader target.
        /// </summary>
        [JsonProperty]
        public readonly SlotEnum? SlotEnum;

        /// <summary>
        /// When set, the target is a character, whatever SlotEnum holds.
        /// </summary>
        [JsonProperty]
        public readonly int? CharacterId;

        /// <summary>
        /// Text shown for the target; the slot constructor uses the character's Name, or "Slot"
        /// when the slot is empty.
        /// </summary>
        [JsonProperty]
        public readonly string TargetName;

        [JsonConstructor]
        public TargetInfo(PlayerNo playerNo, SlotEnum? slotEnum, int? characterId, string targetName)
        {
            PlayerNo = playerNo;
            SlotEnum = slotEnum;
            CharacterId = characterId;
            TargetName = targetName;
        }

        /// <summary>
        /// 빈 슬롯
        /// </summary>
        public TargetInfo(PlayerNo playerNo, SlotEnum slotEnum)
            : this(playerNo, slotEnum, null, "Slot")
        {
        }

        /// <summary>
        /// 리더
        /// </summary>
        public TargetInfo(PlayerNo playerNo)
            : this(playerNo, null, null, "Leader")
        {
        }

        /// <summary>
        /// 슬롯과 그 위의 캐릭터
        /// </summary>
        public TargetInfo(Slot slot)
            : this(slot.PlayerNo, slot.SlotEnum,
                slot.GetCharacter() == null ? (int?)null : slot.GetCharacter().CardId,
                slot.GetCharacter() == null ? "Slot" : slot.GetCharacter().Name)
        {
        }

        public TargetInfo(TargetInfo target)
            : this(target.PlayerNo, target.SlotEnum, target.CharacterId, target.TargetName)
        {
        }

        /// <summary>
        /// Derived rather than stored, so it is excluded from JSON; NonTarget and Hero are never
        /// returned here.
        /// </summary>
        [JsonIgnore]
        public Type TargetType
        {
            get
            {
                // Example: CharacterId 5 with a null SlotEnum still yields Character, and both
                // null yields Leader.
                if (CharacterId.HasValue)
                {
                    return Type.Character;
                }
                if (SlotEnum.HasValue)
                {
                    return Type.Slot;
                }
                return Type.Leader;
            }
        }

        /// <summary>
        /// Name and CardId are JsonIgnore aliases, so they are not written a second time next to
        /// TargetName and CharacterId.
        /// </summary>
        [JsonIgnore]
        public string Name
        {
            get { return TargetName; }
        }

        [JsonIgnore]
        public int? CardId
        {
            get { return CharacterId; }
        }

        public static TargetInfo ConvertSlotToTargetInfo(Slot slot)
        {
            return new TargetInfo(slot);
        }

        /// <summary>
        /// Each slot becomes one target in enumeration order, with empty slots included as Slot
        /// targets.
        /// </summary>
        public static List<TargetInfo> CreateTargetList(IEnumerable<Slot> slots)
        {
            return slots.Select(ConvertSlotToTargetInfo).ToList();
        }

        /// <summary>
        /// Every field is a readonly value or string, so the copy constructor yields an independent
        /// copy.
        /// </summary>
        public object Clone()
        {
            return new TargetInfo(this);
        }

        public override string ToString()
        {
            // A null SlotEnum or CharacterId prints as empty text.
            return string.Format("{0} {1} {2} {3}", PlayerNo, SlotEnum, CharacterId, TargetName);
        }
    }
}
