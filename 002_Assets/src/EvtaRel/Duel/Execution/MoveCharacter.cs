/*
 * Moves a character from one slot to another and lets it collect the target slot's resource cube.
 * Execute first checks that the start slot still holds the expected card and that the target is
 * empty, and otherwise does nothing. After the move it consumes the target slot's resource
 * condition and adds GetResourceCount to the controller's resources, capped at the maximum, and
 * records the gain as an objective. Execute does not read IsTriggerUsable or IsMessaging.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 캐릭터를 다른 빈 슬롯으로 옮긴다. 도착 슬롯의 코스믹 큐브 자원(GetResourceCount)을 얻는다.
    /// </summary>
    public class MoveCharacter : ExecutionBase
    {
        [JsonProperty]
        public readonly int CardID;
        [JsonProperty]
        public readonly SlotEnum StartSlotEnum;
        [JsonProperty]
        public readonly SlotEnum TargetSlotEnum;
        [JsonProperty]
        public readonly bool IsTriggerUsable;
        [JsonProperty]
        public readonly bool IsMessaging;
        [JsonProperty]
        public readonly int GetResourceCount;

        [JsonConstructor]
        public MoveCharacter(int cardID, SlotEnum startSlotEnum, SlotEnum targetSlotEnum, bool isTriggerUsable, bool isMessaging, int getResourceCount)
        {
            CardID = cardID;
            StartSlotEnum = startSlotEnum;
            TargetSlotEnum = targetSlotEnum;
            IsTriggerUsable = isTriggerUsable;
            IsMessaging = isMessaging;
            GetResourceCount = getResourceCount;
        }

        public override void Execute(Duel duel)
        {
            var battlefield = duel.Battlefield;
            var character = battlefield.GetSlot(StartSlotEnum).GetCharacter();
            // A missing character, a different card in the start slot or an occupied target slot
            // each turn the whole record into a no-op.
            if (character == null || character.CardId != CardID || battlefield.GetSlot(TargetSlotEnum).GetCharacter() != null)
            {
                return;
            }
            battlefield.MoveCharacter(StartSlotEnum, TargetSlotEnum);

            var slot = battlefield.GetSlot(TargetSlotEnum);
            var cube = slot.GetResourceCondition();
            if (cube != null && GetResourceCount > 0)
            {
                var player = duel.GetPlayer(character.Controller);
                slot.RemoveSlotCondition(cube.ConditionId);
                // Example: ResourceCount 8, GetResourceCount 3 and MaxResourceCount 10 give 10,
                // yet the objective record below still counts the full 3.
                player.ResourceCount = System.Math.Min(player.ResourceCount + GetResourceCount, player.MaxResourceCount);
                player.Records.Increase(ObjectiveType.AcquireResources, string.Empty, GetResourceCount);
            }
        }
    }
}
