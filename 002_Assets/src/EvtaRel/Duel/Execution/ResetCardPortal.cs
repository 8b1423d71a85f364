/*
 * Execution that rebuilds one player's Blitz card portal from a list of card IDs. It first empties
 * that player's library, hand, used zone and portal. On any duel that is not a BlitzDuel it
 * returns before changing anything.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class ResetCardPortal : ExecutionBase
    {
        [JsonProperty]
        public PlayerNo PlayerNo;
        [JsonProperty]
        public List<int> CardIdList;

        public ResetCardPortal(PlayerNo playerNo, List<int> cardIdList)
        {
            this.PlayerNo = playerNo;
            this.CardIdList = cardIdList;
        }

        public override void Execute(Duel duel)
        {
            // The pattern match also provides blitzDuel, which is needed later to reach the card
            // portal.
            if (duel is not BlitzDuel blitzDuel)
            {
                return;
            }

            Player player = duel.GetPlayer(this.PlayerNo);
            Library library = player.GetLibrary();
            library.Clear();  // ライブラリを空にする

            Hand hand = player.GetHand();
            hand.Clear();  // 手札を空にする

            UsedZone usedZone = player.GetUsedZone();
            usedZone.Clear();  // 使用済みゾーンを空にする

            CardPortal cardPortal = blitzDuel.GetCardPortal(this.PlayerNo);
            // The portal is cleared first, so ResetCardPortal starts from an empty portal and gets
            // the full CardIdList.
            cardPortal.Clear();  // カードポータルを空にする
            cardPortal.ResetCardPortal(this.CardIdList);
        }
    }
} // namespace
