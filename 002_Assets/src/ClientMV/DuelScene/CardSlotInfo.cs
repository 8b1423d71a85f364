/*
 * Mutable holder that pairs a card with its slot state.
 */
using ClientMV.Data;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class CardSlotInfo
    {
        public CardInfo Card;
        public CardSlotState SlotState;
    }
}
