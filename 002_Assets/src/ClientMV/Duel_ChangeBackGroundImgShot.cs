/*
 * Queues one message that switches the background image to the given name, at the current time and
 * without adding any duration.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 背景画像を差し替える
        /// </summary>
        public class ChangeBackGroundImgShot : PresentationShotBase
        {
            public ChangeBackGroundImgShot(string bgName)
            {
                messages.Add(duration, new ChangeBackGroundImgMessage() { BgName = bgName });
            }
        }
    }
}
