/*
 * Defines a trigger message that carries a card ID and a condition ID, and a shot whose
 * constructor queues that message at the shot's current duration through CreateCustomMessage. The
 * setup callback writes both IDs onto the message.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ArmadilloTriggerMessage : TriggerPresentationMessageBase
    {
        public int CardID;
        public int ConditionID;
    }
    public class ArmadilloTriggerShot : TriggerShotBase
    {
        public ArmadilloTriggerShot(
            TriggerPresentationData trigger,
            Slot from, int cardId, int conditionId) : base(trigger)
        {
            TriggerMessage.CreateCustomMessage<ArmadilloTriggerMessage>(messages, duration, trigger,
                from, null, (msg) =>
                {
                    msg.ConditionID = conditionId;
                    msg.CardID = cardId;
                });
        }
    }
}
