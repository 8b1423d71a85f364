/*
 * Payloads for starting an AI practice duel with a deck index; the response carries no data.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Story_StartAIPractice
	{
		public class Arg : IJsonMessage
		{
			public int deckIndex;
			public Arg(int deckIndex)
			{
				this.deckIndex = deckIndex;
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret()
			{
			}
		}
	}
}
