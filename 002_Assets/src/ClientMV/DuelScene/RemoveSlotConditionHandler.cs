/*
 * Presentation message naming a slot and a condition id; it holds data only and has no behavior.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class RemoveSlotConditionHandler : PresentationMessageBase
    {
        public SlotEnum SlotEnum;
        public int ConditionId;
    }
}
