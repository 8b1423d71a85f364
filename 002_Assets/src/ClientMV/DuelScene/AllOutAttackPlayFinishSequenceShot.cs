/*
 * Schedules the finish sequence message with side and perfect flags at the shot's start, then
 * lengthens it by the given duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AllOutAttackPlayFinishSequenceShot : PresentationShotBase
    {
        public AllOutAttackPlayFinishSequenceShot(bool isMyLeaders, float presentationDuration, bool isPerfect)
        {
            messages.Add(0, new AllOutAttackPlayFinishSequenceMessage { IsMyLeaders = isMyLeaders, IsPerfect = isPerfect });
            this.duration += presentationDuration;
        }
    }
}
