/*
 * Queues the Brutal Shootings trigger with no source slot by adding a start effect that blinks the
 * targets and the trigger message at the same start time. Duration then advances by the shared
 * basic trigger length.
 */
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BrutalShootingsTriggerMessage : TriggerPresentationMessageBase
    {
        #region Public Methods
        #endregion Public Methods
    }

    public class BrutalShootingsTriggerShot : TriggerShotBase
    {
        #region Public Methods
        public BrutalShootingsTriggerShot(TriggerPresentationData trigger, List<Slot> targets)
        {
            var targetInfo = new BrutalShootingsTriggerMessage()
            {
                Trigger = trigger,
                Targets = targets,
            };

            messages.Add(duration, new TriggerStartEffect()
            {
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, targetInfo);
            // Uses the shared constant rather than a per-trigger timing entry, so the length is
            // the same for any number of targets.
            duration += PresentationTimingConstants.TriggerBasic;
        }
        #endregion Public Methods
    }
}
