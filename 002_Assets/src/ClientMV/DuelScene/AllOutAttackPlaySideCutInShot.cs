/*
 * Schedules one side cut-in message at the shot's start; its duration parameter shadows the field,
 * so this.duration names the field.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class AllOutAttackPlaySideCutInShot : PresentationShotBase
    {
        public AllOutAttackPlaySideCutInShot(bool isMyLeaders, float duration, bool isRightSide, string characterName)
        {
            this.messages.Add(this.duration, new AllOutAttackSideCutInMessage { CardName = characterName, IsRightSide = isRightSide, IsMyLeaders = isMyLeaders });
            this.duration += duration;
        }
    }
}
