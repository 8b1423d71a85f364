/*
 * Shows the duel result. The constructor only stores its arguments. Build picks the result and,
 * when the opponent-waiting query answers false, posts the result message. That message is
 * preceded by the final blow display when the player conceded and the final blow query agrees.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using ClientMV.Protocol;

namespace ClientMV.DuelScene {
  public class ShowDuelResultShot : PresentationShotBase
  {
      public readonly PlayerNo PlayerNo;
      public readonly bool Win;
      public readonly bool Concede;
      public readonly float Delay;
    public ShowDuelResultShot(PlayerNo playerNo, bool win, bool concede, float delay = 0f)
    {
      this.PlayerNo = playerNo;
      this.Win  = win;
      this.Concede = concede;
      this.Delay = delay;
    }

    public override float Build()
    {
      duration += this.Duration;

      // Win takes priority over concede: win false with concede true gives Concede, and both false
      // gives Lose.
      var result = this.Win == true ? PVPResult.Win :
                   this.Concede == true ? PVPResult.Concede :
                   PVPResult.Lose;

        var query = new ShowWaitOpponentMessageModule.UpdateOpponentWaitingStatus()
        {
            Result = result
        };
        // Only a false answer posts anything; when the query returns true, this shot adds no
        // messages.
        if (query.Query(null) == false)
        {
            var musicPartyTime = new FinalBlowQuery() {Player = this.PlayerNo};
            if (this.Concede == true && musicPartyTime.Query(null) == true)
            {
                this.messages.Add(this.duration, new ShowFinalBlowMessage()
                    {Player = this.PlayerNo, IsSpeech = false});
                // The result message waits for the final blow query's Duration.
                this.duration += musicPartyTime.Duration;
            }
            
            this.messages.Add(this.duration, new ShowDuelResultMessage
            {
                Result = result
            });
        }

      return this.duration;
    }
  }
}
