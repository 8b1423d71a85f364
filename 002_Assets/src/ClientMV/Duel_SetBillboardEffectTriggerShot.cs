/*
 * Places a named effect on one slot. The message carries the slot and the effect name as plain
 * properties, and the shot queues it at the current time with no trigger data and no added
 * duration.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// エフェクトをスロットにならべる
        /// </summary>
        public class SetBillboardEffectMessage : TriggerPresentationMessageBase
        {
            public SlotEnum SlotEnum
            {
                get;
                set;
            }

            public string EffectName
            {
                get;
                set;
            }
        }

        public class SetBillboardEffectShot : TriggerShotBase
        {
            public SetBillboardEffectShot(global::EvtaRel.SlotEnum slotEnum, string effectName) : base(null)
            {
                messages.Add(duration, new SetBillboardEffectMessage() { SlotEnum = slotEnum, EffectName = effectName });
            }
        }
    }
}
