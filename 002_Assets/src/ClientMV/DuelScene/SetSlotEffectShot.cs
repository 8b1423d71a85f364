/*
 * Queues one message that applies a single floor effect to every slot in the given list, at the
 * shot's current time.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
    internal class SetSlotEffectShot : PresentationShotBase
    {
        public SetSlotEffectShot(List<SlotEnum> slotEnums, SlotFloorEffect slotFloorEffect)
        {
            messages.Add(duration, new SetSlotEffectMessage() { TargetSlots = slotEnums, FloorEffect = slotFloorEffect });
        }
    }
}
