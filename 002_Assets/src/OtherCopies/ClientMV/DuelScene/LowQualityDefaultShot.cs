/*
 * Builds a fixed-timing shot with no trigger data. It queues a start effect on the source, then,
 * only when there are targets, a hit-blink effect 0.5 later. The total length is 0.5 without
 * targets or 1.1 with them.
 */
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class LowQualityDefaultShot : TriggerShotBase
    {
        public LowQualityDefaultShot(Slot from, List<Slot> targets) : base(null)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from
            });
            duration += 0.5f;

            if (targets.Count > 0)
            {
                messages.Add(duration, new TriggerStartEffect
                {
                    HitBlinkList = targets
                });
                duration += 0.6f;
            }
        }
    }
}
