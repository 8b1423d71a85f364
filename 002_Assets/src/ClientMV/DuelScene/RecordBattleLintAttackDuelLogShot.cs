/*
 * Posts one duel log entry for a battle line attack, with the player, whether it is my leader, the
 * character names and the damage; adds no time.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene {
public class RecordBattleLineAttackDuelLogShot : PresentationShotBase
{
    public RecordBattleLineAttackDuelLogShot(PlayerNo playerNo, bool isMyLeader, List<string> characterNameList, int damage )
    {
        this.messages.Add(this.duration, new RecordBattleLineAttackDuelLogMessage()
        {
            PlayerNo = playerNo,
            IsMyLeader = isMyLeader,
            CharacterNameList = characterNameList,
            Damage = damage,
        });
    }
}
}
