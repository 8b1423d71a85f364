/*
 * Extension helpers that attach a CardAnimation to a CardView and compose a staggered reveal over
 * a list of cards. The reveal runs in three appended phases: flip every card to its back or to
 * empty, wait briefly and load the card data, then flip the cards that have data to their front.
 */
using Melvezo;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace ClientMV.UI
{
    public static class CardAnimationEx
    {
        /// <summary>
        /// Gets the CardAnimation (added if it is missing) and re-assigns cardView on every call,
        /// so its sequences always act on this card.
        /// </summary>
        public static CardAnimation GetCardAnimation(this CardView cardView)
        {
            CardAnimation cardAnimation = cardView.GetOrAddComponent<CardAnimation>();
            cardAnimation.cardView = cardView;
            return cardAnimation;
        }

        public static readonly float Interval = 0.015f;
        public static readonly float Delay = 0.01f;

        public struct CardViewData
        {
            public CardView CardView;
            public EvtaRel.Data.CardData CardData;
            public int Level;
        }
        /// <summary>
        /// Card i starts at i * Interval in each phase. For 3 cards the starts are 0, 0.015 and
        /// 0.03 s, so the first phase ends after 0.03 + 0.22 s. A null CardData entry flips to
        /// empty and is skipped in the later phases.
        /// </summary>
        public static Sequence GetOrderedSequence(List<CardViewData> list)
        {
            Sequence sequence = DOTween.Sequence();

            for(int i = 0; i < list.Count; i++)
            {
                var unit = list[i];
                var cardView = unit.CardView;

                Sequence animation = list[i].CardData == null ?
                cardView.GetCardAnimation().GetFlipEmptySequence(false)
                : cardView.GetCardAnimation().GetFlipBacksideSequence(false);
                sequence.Insert(i * Interval, animation);
            }

            Sequence delay = DOTween.Sequence();
            // A tween from 0 to 0 gives the delay sequence a length of 0.01 s before the data
            // callback runs.
            delay.Append(DOTween.To(() => 0f, v => { }, 0f, Delay));
            delay.AppendCallbackFix(() =>{
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].CardData != null)
                        list[i].CardView.Set(list[i].CardData, list[i].Level, 0);
                }
            });



            Sequence front = DOTween.Sequence();
            for(int i = 0; i < list.Count; i++)
            {
                if (list[i].CardData != null)
                {
                    // Keeps index i for the offset, so front flips line up with the first phase
                    // even when empty cards are skipped.
                    front.Insert(i * Interval, list[i].CardView.GetCardAnimation().GetFlipFrontsideSequence(false));
                }
            }

            Sequence ordered = DOTween.Sequence();
            ordered.Append(sequence);
            ordered.Append(delay);
            ordered.Append(front);

            return ordered;
        }
    }

}
