/*
 * Opens the infinity reward popup for a stage and closes it two seconds later on the same
 * timeline.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    class OpenInfinityRewardPopupShot : PresentationShotBase
    {
        public OpenInfinityRewardPopupShot(int stageId)
        {
            messages.Add(duration, new OpenInfinityRewardPopupMessage() { StageId = stageId });

            duration += 2.0f;
            
            messages.Add(duration, new CloseInfinityRewardPopupMessage());
        }
    }
}
