/*
 * The result of a shield check: the shield id and whether that shield is available.
 * SlotShieldResult adds the slot it applies to. ResultValue mirrors IsShieldAvaliable and is left
 * out of JSON.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    public class ShieldResult {
        [JsonProperty]
        public readonly int ShieldId;

        [JsonProperty]
        public readonly bool IsShieldAvaliable;

        [JsonConstructor]
        public ShieldResult(int shieldId, bool isShieldAvaliable) {
            this.ShieldId = shieldId;
            this.IsShieldAvaliable = isShieldAvaliable;
        }

        [JsonIgnore]
        public bool ResultValue { get { return IsShieldAvaliable; } }
    }

    public class SlotShieldResult : ShieldResult {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonConstructor]
        public SlotShieldResult(SlotEnum slotEnum, int shieldId, bool isShieldAvaliable) : base(shieldId, isShieldAvaliable) {
            this.SlotEnum = slotEnum;
        }
    }
}
