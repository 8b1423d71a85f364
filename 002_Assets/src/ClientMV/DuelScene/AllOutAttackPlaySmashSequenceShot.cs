/*
 * Schedules the smash sequence message for the given side at the shot's start, then lengthens the
 * shot by the given duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AllOutAttackPlaySmashSequenceShot : PresentationShotBase
    {
        public AllOutAttackPlaySmashSequenceShot(bool isMyLeaders, float presentationDuration)
        {
            messages.Add(0, new AllOutAttackPlaySmashSequenceMessage { IsMyLeaders = isMyLeaders });
            duration += presentationDuration;
        }
    }
}
