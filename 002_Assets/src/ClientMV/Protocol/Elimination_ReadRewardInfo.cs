/*
 * Request and reply payloads for a reward-info call. The request carries no fields, and the reply
 * holds an availability flag, a rank that may be null, and a season record row.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Elimination_ReadRewardInfo
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public bool available;
            public int? rank;
            public EliminationSeasonRecordRow record;
            public Ret(bool available, int? rank, EliminationSeasonRecordRow record)
            {
                this.available = available;
                this.rank = rank;
                this.record = record;
            }
        }
    }
}
