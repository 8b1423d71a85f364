/*
 * Defines the request and response shapes for reading PVP season info: an empty request, and a
 * response holding the last season and a schedule row.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_ReadSeasonInfo
    {
        public class Arg : IJsonMessage
        {

            public Arg()
            { 
            }
        }

        public class Ret : IJsonMessage
        {
            public PVPSeason lastSeason;
            public ScheduleRow schedule;

            public Ret(PVPSeason lastSeason, ScheduleRow schedule)
            { 
                this.lastSeason = lastSeason;
                this.schedule = schedule;
            }
        }
    }
}
