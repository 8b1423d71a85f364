/*
 * Queues this trigger's start effect and message at the same start time, both carrying the source
 * and targets. Duration then grows by one fixed timing value, whatever the target count.
 */
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class WinterSolderTriggerMessage : TriggerPresentationMessageBase
    {
        #region Public Methods
        #endregion Public Methods
    }

    public class WinterSolderTriggerShot : TriggerShotBase
    {
        #region Public Methods
        public WinterSolderTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, List<Slot> targets)
        {
            var timing = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, new WinterSolderTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
            });

            // Adds SecondBoomStartTime plus a fixed 0.5; e.g. a value of 1.0 adds 1.5.
            duration += timing["SecondBoomStartTime"] + 0.5f;
        }
        #endregion Public Methods
    }
}
