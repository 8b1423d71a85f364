/*
 * Build queues a single BlockAnotherAction message at the current time and returns that time
 * unchanged as the shot's length.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        public class BlockAnotherActionShot :PresentationShotBase
        {
            public override float Build()
            {
                messages.Add(duration, new BlockAnotherAction());
                return duration;
            }
        }
    }
}
