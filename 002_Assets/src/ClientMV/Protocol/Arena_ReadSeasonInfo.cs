/*
 * Asks for season info for one arena type, which is asserted non-null. The reply returns the last
 * PVP season and a schedule row, and checks neither for null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;
using EvtaRel.EpochDateBorder;

namespace ClientMV.Protocol
{
	public class Arena_ReadSeasonInfo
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
			public PVPSeason lastSeason;
			public ScheduleRow schedule;
			public Ret(PVPSeason lastSeason, ScheduleRow schedule)
			{
				this.lastSeason = lastSeason;
				this.schedule = schedule;
			}
		};
	}
}
