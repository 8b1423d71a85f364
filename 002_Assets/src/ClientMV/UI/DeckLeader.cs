/*
 * Shows a deck's leader. The InitDeckLeader message supplies the card data for the leader slot and
 * the name for the label.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Protocol;
using IxmeZa;
using ClientMV.UI.Modal;
using ClientMV;
using EvtaRel.Data;
using EvtaRel;
using ClientMV.UI.DeckEditor;

namespace ClientMV.UI
{
	public class DeckLeader : MVUIPartBehaviour
	{
		//============================================================
		#region ======================== Types ========================

		public class InitDeckLeader : MessageBase
		{
			public string LeaderName;

			public CardData LeaderCardData;
		}
		#endregion
		//============================================================
		#region ======================== Fields =======================

		[SceneObject( "./" )]
		private LeaderCardSlot leaderCardSlot;

		[SceneObject("./Text_Leader")]
		private	Text leaderNameText;

		#endregion
		//============================================================

		//============================================================
		#region ======================= Handler =======================

		[Handler]
		private void Handler( InitDeckLeader msg )
		{
			// The label is set through SetTextTranslator rather than as plain text. The challenge
			// screen sends the card's currentAliasKey as the name.
			this.leaderCardSlot.SetLeader( msg.LeaderCardData );
			this.leaderNameText.SetTextTranslator( msg.LeaderName );
		}

		#endregion
		//============================================================
	}
}
