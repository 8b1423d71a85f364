/*
 * Schedules Baron Mordo's trigger presentation by queuing a start effect, which blinks the
 * targets, and the trigger message at the same start time. Duration then moves past both so later
 * shots wait for them.
 */
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BaronMordoTriggerMessage : TriggerPresentationMessageBase
    {
        #region Public Methods
        #endregion Public Methods
    }

    public class BaronMordoTriggerShot : TriggerShotBase
    {
        #region Public Methods
        public BaronMordoTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
        {
            var timing = trigger.TriggerTiming;

            var targetInfo = new BaronMordoTriggerMessage()
            {
                Trigger = trigger,
                From = from,
                Targets = targets,
            };

            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, targetInfo);

            // Adds the EnergyShootStartTime timing value plus a fixed 0.5; e.g. a value of 1.2
            // extends duration by 1.7.
            duration += timing["EnergyShootStartTime"] + 0.5f;
        }
        #endregion Public Methods
    }
}
