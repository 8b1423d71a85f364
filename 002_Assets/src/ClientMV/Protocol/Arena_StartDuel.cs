/*
 * Request and reply for starting an arena duel. Arg picks the arena type and a deck by index; only
 * the arena type is asserted, and deckIndex is not range-checked. Ret returns the opponent's
 * ArenaUserInfo and a user DocumentPatch, and both must be non-null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	/// <summary>
	/// Holds an opponent's name, level and deck; the deck is kept as a single string rather than as
	/// a DeckInfo.
	/// </summary>
	public class OperationOpponent
	{
		public string userName;
		public int level;
		public string deck;
		public OperationOpponent(string userName, int level, string deck)
		{
			this.userName = userName;
			this.level = level;
			this.deck = deck;
		}
	}


	public class Arena_StartDuel
	{
		public class Arg : IJsonMessage
		{
			public ArenaType arenaType;
			public int deckIndex;
			public Arg(ArenaType arenaType, int deckIndex)
			{
				this.arenaType = arenaType;
				this.deckIndex = deckIndex;
				Assert.IsNotNull(arenaType, "must not be null: arenaType ArenaType");
			}
		};

		public class Ret : IJsonMessage
		{
			public ArenaUserInfo opponent;
			public DocumentPatch userPatch;
			public Ret(ArenaUserInfo opponent, DocumentPatch userPatch)
			{
				this.opponent = opponent;
				this.userPatch = userPatch;
				Assert.IsNotNull(opponent, "must not be null: opponent ArenaUserInfo");
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		};
	}
}
