/*
 * Does nothing at construction. When Build runs, it begins a scheduler interrupt, queues the
 * mission start popup, and returns the duration.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{

    public class ShowMissionStartPopupShot : PresentationShotBase
    {
        public ShowMissionStartPopupShot()
        {
        }

        public override float Build()
        {
            Scheduler.BeginInterrupt();
            messages.Add(duration, new ShowMissionStartPopupMessage());
            return duration;
        }
    }
}
