/*
 * Queues a trigger message with no fields through a shot without trigger data, then moves the
 * shot's time on by TriggerBasic.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        public class OdinForceMessage : TriggerPresentationMessageBase
        {
        }

        public class OdinForceShot : TriggerShotBase
        {
            public OdinForceShot() : base(null)
            {
                messages.Add(duration, new OdinForceMessage());
                duration += ClientMV.Data.PresentationTimingConstants.TriggerBasic;
            }
        }
    }
}
