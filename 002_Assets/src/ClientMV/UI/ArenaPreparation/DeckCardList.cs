/*
 * Shows a deck's cards in the child DeckCardSlot components. The first InitDeckCardList fills the
 * slots at once. Each later one flips every slot to its back, swaps the card data while the slots
 * are hidden, then flips them face up, replacing any flip still running.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using static ClientMV.Data.DB;
using ClientMV.DeckEditor;
using ClientMV.UI.DeckEditor;
using UnityEngine;
using ClientMV;
using IxmeZa;

namespace ClientMV.UI.ArenaPreparation
{
	public class DeckCardList : MVUIPartBehaviour
	{
		//===========================================================
		#region 메세지

		public class InitDeckCardList : MessageBase
		{
			public List<CardInfo> CardInfos;
		}

		#endregion

		//===========================================================
		#region 내부 필드

		private DeckCardSlot[] cardSlots;

		/// <summary>
		/// Lets only the first list skip the flip animation.
		/// </summary>
		private bool isFirst = true;

		#endregion

		//===========================================================
		#region MonoBehaviour Lifecycle

        protected override void Awake()
        {
            base.Awake();

			// Slot i shows CardInfos[i], so every list must have at least as many entries as there
			// are child slots.
			this.cardSlots = this.GetComponentsInChildren<DeckCardSlot>();
		}
		#endregion

		//===========================================================
		#region 핸들러

		[Handler]
		private void Handler( InitDeckCardList msg )
		{
			if(isFirst)
			{
				isFirst = false;

				for(int i=0; i<cardSlots.Length; ++i)
				{
					var cardSlot = cardSlots[i];
					var card = msg.CardInfos[ i ];

					// A null CardName clears the slot.
					if(card.CardName != null)
					{
						var cardData = CardDataRepository.GetCardData( card.CardName );
						cardSlot.SetCard( card, cardData );
					}
					else
					{
						cardSlot.SetCard( null );
					}
				}
				return;
			}

			// Stops the previous flip registered under this object's hash, so two sequences never
			// drive the slots at once.
			ActiveTweenPool.Instance.Kill( this.GetHashCode() );

			var seq1 = DOTween.Sequence();
			for(int i=0; i<cardSlots.Length; ++i)
			{
				var cardSlot = cardSlots[ i ];
				var tween = cardSlot.GetFlipBacksideSequence( false );
				// Flips to the back start 0.03 s apart, so slot 5 starts at 0.15 s.
				seq1.Insert( i * 0.03f, tween );
			}

			var seq2 = DOTween.Sequence();
			// Cards change only after seq1 ends, while every slot shows its back.
			seq2.AppendCallbackFix(()=>
			{
				for(int i=0; i<cardSlots.Length; ++i)
				{
					var cardSlot = cardSlots[ i ];
					var card = msg.CardInfos[ i ];

					if(card.CardName != null)
					{
						var cardData = CardDataRepository.GetCardData( card.CardName );
						cardSlot.SetCard( card, cardData );
					}
					else
					{
						cardSlot.SetCard( null );
					}
				}
			});

			var seq3 = DOTween.Sequence();
			for(int i=0; i<cardSlots.Length; ++i)
			{
				var cardSlot = cardSlots[ i ];
				var tween = cardSlot.GetFlipFrontsideSequence( false );
				// Face-up flips are spaced 0.1 s apart, so slot 5 starts 0.5 s into this phase.
				seq3.Insert( i * 0.1f , tween );
			}

			var seq = DOTween.Sequence();
			seq.Append( seq1 );
			seq.Append( seq2 );
			seq.Append( seq3 );

			seq.Play();

			// Registered under the same key so the next call can kill it.
			ActiveTweenPool.Instance.Add( this.GetHashCode(), seq );
		}
		#endregion

		public void Initial( List<CardInfo> cardInfos )
		{
			// Goes through the same handler, so the first call fills the slots without animation
			// and later calls flip them.
			Handler( new InitDeckCardList { CardInfos = cardInfos } );
		}
	}
}
