/*
 * Builds an automatic deck for the deck editor from the player's binder. ChoiceCardList must run
 * first. It stores the binder and deck lists and orders a candidate list. Depending on the deck
 * type, it then moves chosen candidates into a queue of binder indices and flags them as
 * recommended. MakeDeck then fills each null slot of the deck list, first from that queue and then
 * from the remaining candidates, and marks each placed binder card as in the deck. The candidate
 * list and the queue are state shared between the two calls, and ChoiceCardList clears both each
 * time it runs.
 */
namespace ClientMV
{
    using Melvezo;
    using System.Collections.Generic;
    using System.Linq;
    using EvtaRel.Data;
    using ClientMV.DeckEditor;

    public class DeckAutoCompleteHelper
    {
        /// <summary>
        /// Cards not yet used, in priority order; the Check methods and MakeDeck remove entries as
        /// they take them.
        /// </summary>
        private List<CardElement> candidatedList = new List<CardElement>();
        /// <summary>
        /// Binder positions picked by the Check methods, consumed by MakeDeck in the order they
        /// were picked.
        /// </summary>
        private Queue<int> recommendedQueue = new Queue<int>();

        private List<CardElement> binderList;
        private List<CardElement> deckList;

        public void MakeDeck()
        {
            // Repeats until no null slot remains. A pick that is already in the deck leaves the
            // slot null, so the same slot is retried with the next pick.
            int index = deckList.FindIndex(card => card == null);

            while (index != -1)
            {
                if (recommendedQueue.Count > 0)
                {
                    // Queue entries are binder positions, so this lookup relies on each
                    // CardElement.Index equalling its position in binderList.
                    int candidatedListIndex = recommendedQueue.Dequeue();
                    var newCardElem = binderList[candidatedListIndex];
                    if (!newCardElem.IsInDeck)
                    {
                        newCardElem.IsInDeck = true;
                        deckList[index] = newCardElem;
                    }
                }
                else
                {
                    CardElement element;
                    // Once the queue is empty, zero-cost characters are preferred, then any
                    // character; other card types are not used as filler here.
                    element = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 0);

                    if (element != null)
                    {
                        var newCardElem = binderList[element.Index];
                        if (!newCardElem.IsInDeck)
                        {
                            newCardElem.IsInDeck = true;
                            deckList[index] = newCardElem;
                        }
                        // Removed even when the card was already in the deck, so each candidate is
                        // tried at most once.
                        candidatedList.Remove(element);
                    }
                    else
                    {
                        // First throws when no character candidate remains, so enough characters
                        // must be left in the candidate list to cover every empty slot.
                        element = candidatedList.First(x => x.CardData.cardType.IsCharacterCard());
                        var newCardElem = binderList[element.Index];
                        if (!newCardElem.IsInDeck)
                        {
                            newCardElem.IsInDeck = true;
                            deckList[index] = newCardElem;
                        }
                        candidatedList.Remove(element);
                    }
                }

                index = deckList.FindIndex(card => card == null);
            }
        }

        public void ChoiceCardList(List<CardElement> binder, List<CardElement> deck, DeckType deckType)
        {
            // Both lists are kept by reference: MakeDeck writes into this same deck list and sets
            // IsInDeck on the binder's own elements.
            binderList = binder;
            deckList = deck;

            foreach (var card in binderList)
            {
                card.IsRecommend = false;
            }

            candidatedList.Clear();
            recommendedQueue.Clear();

            // Cards already in the deck go first, so the Check methods can select them; MakeDeck
            // then skips those picks because IsInDeck is already true.
            candidatedList.AddRange(deckList.Where(card => (card != null)));
            // Zero-cost characters not in the deck, strongest first. One with hp 4 and atk 2 (sum
            // 6) comes before one with hp 2 and atk 3 (sum 5).
            var orderedZero = binderList.Where(x => !x.IsInDeck && x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 0).OrderByDescending(x => (x.CardData.hp + x.CardData.atk)).ToList();
            candidatedList.AddRange(orderedZero);
            var exceptZero = binderList.Except(orderedZero);
            // Every other card not in the deck follows, highest rarity first. Cards of equal
            // rarity are put in random order, so repeated runs can differ.
            candidatedList.AddRange(exceptZero.Where(x => !x.IsInDeck).OrderByDescending(x => x.CardData.rarity).ThenBy(x => RandomEx.Random.Next()));

            if (new CardView.IsBlitzMode().Query(null))
            {
                // In Blitz mode, cards whose useBlitz flag is false are dropped before any
                // recommendation is made.
                candidatedList.RemoveAll(element => element.CardData.useBlitz == false);
            }

            switch (deckType)
            {
                case DeckType.Elimination:
                    CheckEliminationCharacter();
                    break;

                case DeckType.Blitz:
                    CheckAction();
                    CheckBlitzCharacter();
                    break;

                // Default and every other deck type queue up to three zero-cost characters, then
                // three event cards, then four low-cost characters.
                default:
                    CheckVanilla();
                    CheckAction();
                    CheckCharacter();
                    break;
            }
        }

        private void CheckCardElement(CardElement cardElem)
        {
            // A null from an unmatched FirstOrDefault is ignored, so a missing kind of card just
            // yields fewer queued picks. Removing the found card makes the next identical query
            // return the following match.
            if (cardElem != null)
            {
                cardElem.IsRecommend = true;
                candidatedList.Remove(cardElem);
                recommendedQueue.Enqueue(cardElem.Index);
            }
        }

        /// <summary>
        /// Queues up to three zero-cost characters, each the first remaining one in candidate
        /// order. The query repeats unchanged because each call removes the card it found.
        /// </summary>
        private void CheckVanilla()
        {
            // 바닐라 체크하기
            var cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 0);
            CheckCardElement(cardElem);

            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 0);
            CheckCardElement(cardElem);

            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 0);
            CheckCardElement(cardElem);
        }

        /// <summary>
        /// Queues up to three event cards: first one tagged AttackOnEntered, then one tagged
        /// MultiAttackOnEntered, then any remaining event card regardless of tag.
        /// </summary>
        private void CheckAction()
        {
            // 액션 1
            var cardElem = candidatedList.FirstOrDefault(x => 
                x.CardData.cardType == CardType.EventCard && x.CardData.AbilityTag == AbilityTag.AttackOnEntered);
            CheckCardElement(cardElem);

            // 액션 2
            cardElem = candidatedList.FirstOrDefault(x =>
                x.CardData.cardType == CardType.EventCard && x.CardData.AbilityTag == AbilityTag.MultiAttackOnEntered);
            CheckCardElement(cardElem);

            // 액션 남은거
            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType == CardType.EventCard);
            CheckCardElement(cardElem);
        }

        /// <summary>
        /// Queues up to two cost-1 characters, then one cost-2 character and one cost-3 character.
        /// </summary>
        private void CheckCharacter()
        {
            // 캐릭터 체크하기
            var cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 1);
            CheckCardElement(cardElem);

            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 1);
            CheckCardElement(cardElem);

            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 2);
            CheckCardElement(cardElem);

            cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 3);
            CheckCardElement(cardElem);
        }

        /// <summary>
        /// The cost &gt;= 3 loop runs first, so higher-cost characters take up to six queue places
        /// before any cost-2 character is considered.
        /// </summary>
        private void CheckBlitzCharacter()
        {
            // 캐릭터 체크하기 (코스트 3 이상) - 최대 6장
            for (int i = 0; i < 6; ++i)
            {
                var cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost >= 3);
                CheckCardElement(cardElem);
            }

            // 캐릭터 체크하기 (코스트 2) - 최대 6장
            for (int i = 0; i < 6; ++i)
            {
                var cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost == 2);
                CheckCardElement(cardElem);
            }
        }

        /// <summary>
        /// Events are removed from the candidates before picking, so only characters of cost 2 or
        /// more are queued. Cost-0 and cost-1 characters can still reach the deck through
        /// MakeDeck's fallback.
        /// </summary>
        private void CheckEliminationCharacter()
        {
            // 이벤트 카드는 지운다 - Elimination
            candidatedList.RemoveAll(x => x.CardData.cardType == CardType.EventCard);

            // 캐릭터 체크하기 (코스트 2 이상) - 최대 12장
            for (int i = 0; i < 12; ++i)
            {
                var cardElem = candidatedList.FirstOrDefault(x => x.CardData.cardType.IsCharacterCard() && x.CardData.cost >= 2);
                CheckCardElement(cardElem);
            }
        }
    }
}
