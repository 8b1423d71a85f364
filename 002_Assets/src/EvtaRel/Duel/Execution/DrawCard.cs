/*
 * Execution that moves drawn cards into a player's hand. Each ID is turned into its CardDesc, and
 * IDs already on the battlefield are skipped. Each remaining card is marked, one card is taken out
 * of the library, and the drawn card is added to the hand.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class DrawCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly List<int> CardIdList;

        [JsonProperty]
        public readonly int LibraryCount;

        [JsonProperty]
        public readonly bool IsReplaced;

        [JsonConstructor]
        public DrawCard(PlayerNo playerNo, List<int> cardIdList, int libraryCount, bool isReplaced = false)
        {
            this.PlayerNo = playerNo;
            this.CardIdList = cardIdList;
            this.LibraryCount = libraryCount;
            this.IsReplaced = isReplaced;
        }

        public override void Execute(Duel duel)
        {
            List<CardDesc> cards = this.CardIdList.Select(duel.FindCardDesc).ToList();
            Player player = duel.GetPlayer(this.PlayerNo);
            Library library = player.GetLibrary();

            foreach (CardDesc card in cards)
            {
                int cardId = card.CardId;
                // A card found on the battlefield by its ID is not drawn, and the library is not
                // touched for it.
                if (duel.Battlefield.FindCharacter(cardId) != null)
                {
                    continue;    // 追加されているなら、スキップ
                }

                // カードを引く
                card.IsReplaced = IsReplaced;
                // Both flags copy IsReplaced, so a replacement draw is shown and a normal draw is
                // hidden.
                card.IsVisible = IsReplaced;
                // With no NotToDrawCardsList entries, the top library card is dequeued. Otherwise
                // the drawn card is removed by its ID. Either way the library loses one card for
                // each card drawn.
                if (duel.NotToDrawCardsList == null || duel.NotToDrawCardsList.Count == 0) {
                    CardDesc dequeuedCard = library.Dequeue(duel);  //  現状ライブラリに追加する順序はサーバー側のデータと合っているか比較する処理でしか用いていなそうなのでいつも通り削除を強制させる
                }else {
                    library.RemoveCard(card.CardId);  // ここではアニメーションとモデルを一致させるためには削除させる必要がある。もしかしたら、アニメーションを別に渡すことで消さないでできるかもしれない。
                }
                player.AddHandCard(card);
            }
        }
    }
} // namespace
