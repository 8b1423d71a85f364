/*
 * Declares the message types that carry profile updates: gold, gem, leader card, a combined data
 * update and a title refresh. The module class itself adds no behaviour.
 */
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Localization;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV.UI
{
	public class UserProfileModule : Melvezo.Module
	{
		public class UpdageGold : Melvezo.MessageBase 
		{
			public int Gold { get; set; }
		}

		public class UpdateGem : Melvezo.MessageBase 
		{
			public int Gem { get; set; }
		}

		public class UpdateLeader : Melvezo.MessageBase 
		{
			public CardData LeaderCardData { get; set; }
		}

		public class UpdateData : Melvezo.MessageBase 
		{
			public int Gold { get; set; }
			public int Gem { get; set; }
			public CardData LeaderCardData { get; set; }
		}

		/// <summary>
		/// UserProfile handles this message by rebuilding its title display from server data.
		/// </summary>
		public class UpdateTitle : Melvezo.MessageBase 
		{}
	}
}
