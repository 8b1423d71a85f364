/*
 * Execution that returns cards from a player's hand to the library. Execute turns each ID into its
 * CardDesc and skips any card that is not in the hand. Each remaining card is hidden and removed
 * from the hand. If it is found in the deck or in the duel, it is then put into the library. The
 * discard is recorded, a ReplaceCard objective is counted when Replace is set, and a
 * DiscardActionLog for the current turn is added.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    internal class DiscardCard : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty] // 除外したカードのID
        public readonly List<int> CardIdList;

        [JsonProperty] // 墓場ではなくライブラリに戻っていたら、trueにして保存する
        public readonly bool Replace;

        /// <summary>
        /// Defaults to true; the three-argument constructor leaves it true, and only the
        /// four-argument constructor can set it to false.
        /// </summary>
        [JsonProperty] // 손에서 버리는 연출을 할지 (false: 예고 등으로 손을 떠나는 카드)
        public readonly bool FromHand = true;

        [JsonConstructor]
        public DiscardCard(PlayerNo playerNo, List<int> cardIdList, bool replace = false)
        {
            this.PlayerNo = playerNo;
            this.CardIdList = cardIdList;
            this.Replace = replace;
        }

        public DiscardCard(PlayerNo playerNo, List<int> cardIdList, bool fromHand, bool replace = false)
            : this(playerNo, cardIdList, replace)
        {
            this.FromHand = fromHand;
        }

        public override void Execute(Duel duel)
        {
            Player player = duel.GetPlayer(this.PlayerNo);
            Deck deck = player.GetDeck();
            Library library = player.GetLibrary();
            Hand hand = player.GetHand();
            // All IDs are resolved before the loop, so each entry is the duel's own CardDesc for
            // that ID.
            List<CardDesc> cards = this.CardIdList.Select(duel.FindCardDesc).ToList();

            // 手札からライブラリに戻す
            foreach (CardDesc card in cards)
            {
                int cardId = card.CardId;
                CardDesc cardToReplace = hand.FindCardById(cardId);
                // A card that is not in the hand is skipped fully: no flag change, no library
                // entry, no record and no log.
                if (cardToReplace == null)
                {
                    continue;
                }

                // Changed by -1 once for each card actually found in the hand, so discarding two
                // cards applies it twice.
                player.SetFlag(PlayerFlag.DiscardCard, -1);
                cardToReplace.IsReplaced = false;

                // 表示状態判定
                cardToReplace.IsVisible = false;

                // カードがもともと手札にあった場合はライブラリに戻す。
                hand.RemoveCard(cardToReplace);
                // The card has already been removed from the hand here, so it leaves the hand even
                // if neither lookup below finds it.
                CardDesc deckCard = deck.FindCardById(cardId);  // 情報（CardDesc）はサーバーのままのため、カードIDのみ渡して情報を取得する
                if (deckCard != null)
                {
                    library.Enqueue(card);
                    player.UseCardRecords.Record(new List<string> { "DiscardCard" }, new List<string> { card.Name });
                    if (Replace)
                    {
                        // Only counted when the discard is marked as a replacement; a normal
                        // discard changes no objective.
                        player.Records.Increase(ObjectiveType.ReplaceCard);
                    }

                    // ActionLogにも記録
                    var actionLog = new DiscardActionLog(duel.Turn, cardId);
                    player.ActionLogList.Add(actionLog);
                }
                else  // スキルで追加されたカード
                {
                    // Cards not in the deck were added by a skill. They are looked up in the duel
                    // instead and, when found, are handled exactly like deck cards.
                    CardDesc skillCardDesc = duel.FindCardDesc(cardId);  // カード情報（CardDesc）を取得する
                    if (skillCardDesc != null)
                    {
                        library.Enqueue(card);  // ライブラリのカードの場合の処理と同じ
                        player.UseCardRecords.Record(new List<string> { "DiscardCard" }, new List<string> { card.Name });
                        if (Replace)
                        {
                            player.Records.Increase(ObjectiveType.ReplaceCard);
                        }

                        // ActionLogにも記録
                        var actionLog = new DiscardActionLog(duel.Turn, cardId);
                        player.ActionLogList.Add(actionLog);
                    }
                }
            }
        }
    }
} // namespace
