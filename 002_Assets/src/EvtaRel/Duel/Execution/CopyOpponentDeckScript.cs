/*
 * Execution that gives a player a deck copied from the opponent. Execute reads each card in the
 * opponent's deck and keeps only its name and level as a CardInfo, in the same order. It puts the
 * list in a DeckInfo named CopyOpponentDeck under the opponent leader's name and installs it with
 * Player.SetNewDeck.
 */
using EvtaRel.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    internal class CopyOpponentDeckScript : ExecutionBase
    {
        [JsonProperty]
        private readonly PlayerNo playerNo;

        [JsonConstructor]
        public CopyOpponentDeckScript(PlayerNo playerNo)
        {
            this.playerNo = playerNo;
        }

        public override void Execute(Duel duel)
        {
            var opponentPlayer = duel.GetPlayer(playerNo.GetOppositePlayerNo());
            Deck opponentDeck = opponentPlayer.GetDeck();
            Player player = duel.GetPlayer(playerNo);

            // No cards are shared with the opponent's deck: only name and level carry over, so
            // card IDs and other state do not.
            var cardInfos = new List<CardInfo>();

            foreach (CardDesc card in opponentDeck.Cards)
            {
                cardInfos.Add(new CardInfo(card.Name, card.Level));
            }

            var deck = new DeckInfo("CopyOpponentDeck", opponentPlayer.Leader.Name, cardInfos);
            player.SetNewDeck(duel, deck);
        }
    } // class
} // namespace
