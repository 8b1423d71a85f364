/*
 * Queues one start effect on the source slot with no blink lists set, then advances the shot by
 * the trigger's duration, so trigger must be non-null.
 */
using Client.ViewModels;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SimpleWhiteBlinkTriggerShot : TriggerShotBase
    {
        public SimpleWhiteBlinkTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
            });

            duration += trigger.Duration;
        }
    }
}
