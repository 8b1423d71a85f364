/*
 * Posts one duel log entry for a discard, with the player, whether it is my leader, the character
 * names and whether it was visualized; adds no time.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene {
public class RecordDiscardDuelLogShot : PresentationShotBase
{
    public RecordDiscardDuelLogShot(PlayerNo playerNo, bool isMyLeader, List<string> characterNameList, bool isVisualized )
    {
        this.messages.Add(this.duration, new RecordDiscardDuelLogMessage()
        {
            PlayerNo = playerNo,
            IsMyLeader = isMyLeader,
            IsVisualized = isVisualized,
            CharacterNameList = characterNameList,
        });
    }
}
}
