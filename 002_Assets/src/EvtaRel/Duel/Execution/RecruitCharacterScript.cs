/*
 * Moves a card onto the battlefield as a new Character at the given slot. Execute looks up the
 * card's desc and, for a non-token card, takes it out of its owner's library or, if the library
 * lacks it, out of the hand. It then increments the desc's recruit count, builds the Character
 * from the card factory data and the enhance table, and hands it to the battlefield.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    public class RecruitCharacterScript : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly int CardId;

        [JsonProperty]
        public readonly bool IsQuickRecruit;

        [JsonProperty]
        public readonly WaveOrder WaveOrder;

        /// <summary>
        /// This field is not readonly because Execute sets it to true when the card came from the
        /// hand rather than the library. The constructor always starts it at false.
        /// </summary>
        [JsonProperty]
        public bool IsOnHand;

        [JsonProperty]
        public readonly RecruitOption Option;

        [JsonConstructor]
        public RecruitCharacterScript(SlotEnum slotEnum, int cardId, RecruitOption option = null, bool isQuickRecruit = false, WaveOrder waveOrder = WaveOrder.None)
        {
            SlotEnum = slotEnum;
            CardId = cardId;
            Option = option;
            IsQuickRecruit = isQuickRecruit;
            WaveOrder = waveOrder;
            IsOnHand = false;
        }

        public override void Execute(Duel duel)
        {
            var desc = duel.FindCardDesc(CardId);
            // Token cards skip the library and hand lookups entirely and go straight to
            // recruitment.
            if (!desc.IsToken)
            {
                var player = duel.GetPlayer(desc.Owner);
                var library = player.GetLibrary();
                var cardInLibrary = library.FindCardById(desc.CardId);
                if (cardInLibrary != null)
                {
                    library.RemoveCard(desc.CardId);
                }
                else
                {
                    var hand = player.GetHand();
                    hand.RemoveCard(desc.CardId);
                    IsOnHand = true; // 손패 카드는 아직 손패다.
                }
            }

            ++desc.RecruitCount;

            var carddata = duel.CardFactory.GetCardData(desc);
            var character = new Character(duel.DuelType, desc, carddata, duel.CardEnhanceTable.EnhanceTable);
            var battlefield = duel.Battlefield;
            battlefield.RecruitCharacter(SlotEnum, character, false);
        }
    }
}
