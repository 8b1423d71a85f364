/*
 * Schedules a single bind message linking a source card and a target card by id at the current
 * time, then lengthens the shot by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Holds the trigger data in its own field, since it derives from PresentationMessageBase
    /// rather than the trigger message base.
    /// </summary>
    public class SpiderManBindCardTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public int SourceCardID;
        public int TargetCardID;
    }

    public class SpiderManBindCardTriggerShot : TriggerShotBase
    {
        public SpiderManBindCardTriggerShot(TriggerPresentationData trigger, int sourceCardID,int targetCardID) : base(trigger)
        {
            messages.Add(duration,
                new SpiderManBindCardTriggerMessage {Trigger = trigger, SourceCardID = sourceCardID,TargetCardID = targetCardID});

            duration += trigger.Duration;
        }
    }
}
