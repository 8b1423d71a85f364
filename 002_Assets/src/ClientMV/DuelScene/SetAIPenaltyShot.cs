/*
 * Shot with no messages that only lengthens the timeline by 1.
 */
using UnityEngine;


namespace ClientMV.DuelScene
{
    public class SetAIPenaltyShot : Presentation.PresentationShotBase
    {
        public SetAIPenaltyShot()
        {
            this.duration += 1;
        }
    }
}
