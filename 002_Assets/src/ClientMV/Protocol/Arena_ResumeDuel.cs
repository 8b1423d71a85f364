/*
 * Request to resume an arena duel for an arena type, which is asserted non-null; the reply has no
 * fields at all.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class Arena_ResumeDuel
	{
		public class Arg : IJsonMessage
		{
			public ArenaType arenaType;
			public Arg(ArenaType arenaType)
			{
				this.arenaType = arenaType;
				Assert.IsNotNull(arenaType, "must not be null: arenaType ArenaType");
			}
		};

		public class Ret : IJsonMessage
		{
		}
	}
}
