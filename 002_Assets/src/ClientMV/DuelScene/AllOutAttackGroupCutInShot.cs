/*
 * Schedules one group cut-in message for the attackers at the shot's current time, then extends
 * the shot's length by the given cut-in duration.
 */
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class AllOutAttackGroupCutInShot : PresentationShotBase
    {
        public AllOutAttackGroupCutInShot(bool isMyLeaders, AllOutAttackAttackerData<ICombatPerSlotResult> attackerData, float cutInDuration)
        {
            messages.Add(duration, new AllOutAttackGroupCutInMessage
            {
                AttackerData = attackerData,
                IsMyLeaders = isMyLeaders,
            });
            duration += cutInDuration;
        } 
    }
}
