/*
 * Request and reply payloads for reading season info. The request is empty, and the reply carries
 * the last PVP season and a schedule row, both set by its constructor.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_ReadSeasonInfo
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
