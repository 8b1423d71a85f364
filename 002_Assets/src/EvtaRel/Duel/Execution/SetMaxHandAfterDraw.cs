/*
 * Writes a new MaxHandAfterDraw value onto the hand of the given player. The hand is reached
 * through Player.GetHand.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
    public class SetMaxHandAfterDraw : ExecutionBase {
        [JsonProperty]
        readonly PlayerNo playerNo;
        [JsonProperty]
        readonly int maxHandAfterDrawCount;

        [JsonConstructor]
        public SetMaxHandAfterDraw(PlayerNo playerNo, int maxHandAfterDrawCount) {
            this.playerNo = playerNo;
            this.maxHandAfterDrawCount = maxHandAfterDrawCount;
        }

        public override void Execute(Duel duel) {
            Player leaderPlayer = duel.GetPlayer(playerNo);
            Hand hand = leaderPlayer.GetHand();
            hand.MaxHandAfterDraw = maxHandAfterDrawCount;
        }
    }
}
