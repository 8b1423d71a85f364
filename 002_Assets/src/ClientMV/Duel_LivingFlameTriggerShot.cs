/*
 * A trigger message with no fields, queued by a shot that carries no trigger data and lasts
 * exactly TriggerBasic.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        public class LivingFlameMessage : TriggerPresentationMessageBase
        {
        }

        public class LivingFlameShot : TriggerShotBase
        {
            public LivingFlameShot() : base(null)
            {
                messages.Add(duration, new LivingFlameMessage());
                duration += ClientMV.Data.PresentationTimingConstants.TriggerBasic;
            }
        }
    }
}
