/*
 * Pairs a trigger message with no fields and a shot with no trigger data; the shot queues the
 * message and then waits the fixed TriggerBasic time.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        public class HeimdallsClairvoyanceMessage : TriggerPresentationMessageBase
        {
        }

        public class HeimdallsClairvoyanceShot : TriggerShotBase
        {
            public HeimdallsClairvoyanceShot() : base(null)
            {
                messages.Add(duration, new HeimdallsClairvoyanceMessage());
                duration += ClientMV.Data.PresentationTimingConstants.TriggerBasic;
            }
        }
    }
}
