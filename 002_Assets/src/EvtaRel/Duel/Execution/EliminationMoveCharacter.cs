/*
 * Adds no members or overrides to MoveCharacter and takes the same constructor arguments. Only its
 * type name in the record sets it apart as an elimination move.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 섬멸전에서 캐릭터를 앞 줄로 당겨 옮긴다.
    /// </summary>
    public class EliminationMoveCharacter : MoveCharacter
    {
        [JsonConstructor]
        public EliminationMoveCharacter(int cardID, SlotEnum startSlotEnum, SlotEnum targetSlotEnum, bool isTriggerUsable, bool isMessaging, int getResourceCount)
            : base(cardID, startSlotEnum, targetSlotEnum, isTriggerUsable, isMessaging, getResourceCount)
        {
        }
    }
}
