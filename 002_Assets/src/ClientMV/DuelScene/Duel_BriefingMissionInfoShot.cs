/*
 * Queues one BriefingMissionInfoMessage with the briefing text, its key and the start flag at the
 * shot's current time, and adds no duration.
 */
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public class BriefingMissionInfoShot : PresentationShotBase
    {
        public BriefingMissionInfoShot(string briefingText_, string briefingTextKey_, bool isStart_)
        {
            messages.Add(duration, new BriefingMissionInfoMessage()
            {
                IsStart = isStart_,
                Briefing = briefingText_,
                BriefingKey = briefingTextKey_,
            });
        }
    }
}
