/*
 * Sets a player's elimination leader max HP to the sum of the current HP of that player's
 * characters on the battlefield, which is 0 if there are none, then advances the timeline by 1 s.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
public class EliminationSetLeaderHpShot : PresentationShotBase
{
    public EliminationSetLeaderHpShot(Duel duel, PlayerNo playerNo)
    {
        var hpSum = this.GetSumCharactersHp(playerNo, duel);

        this.messages.Add(this.duration, new SetEliminationLeaderMaxHpMessage()
        {
            Player = playerNo,
            HpSum  = hpSum,
        });

        ++this.duration;
    }

    private int GetSumCharactersHp(PlayerNo playerNo, Duel duel)
    {
      int sum = 0;

      duel.Battlefield.ForEachCharacter(playerNo, (slot, character) =>
      {
        sum += character.GetHp();
      });

      return sum;
    }
}


}
