/*
 * Queues Black Widow's discard trigger. The generic start effect and the discard message carrying
 * the card IDs are both added at the current duration, so they begin together. The shot is then
 * lengthened by DiscardEndDuration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class BlackWidowEndGameDiscardHandCardTriggerShot : TriggerShotBase
    {
        public BlackWidowEndGameDiscardHandCardTriggerShot(TriggerPresentationData trigger, Slot from, List<int> cardIDList) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect()
            {
                From = from, Trigger = trigger
            });
            messages.Add(duration, new BlackWidowDiscardTriggerMessage()
            {
                From = from, Trigger = trigger, CardIDList = cardIDList
            });
            // Read straight from trigger.TriggerTiming rather than the Timing shortcut.
            duration += trigger.TriggerTiming["DiscardEndDuration"];
        }
    }
}
