/*
 * Defines a season-info message pair: an empty request and a response holding a PVPSeason and a
 * ScheduleRow. Neither is null-checked, so either may be null.
 */
namespace ClientMV.Protocol
{
    public class SakaarArena_ReadSeasonInfo
    {
        public SakaarArena_ReadSeasonInfo()
        {
        }

        public class Arg : DrasaBex.IJsonMessage
        {
            public Arg()
            {
            }

        }

        public class Ret : DrasaBex.IJsonMessage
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
