/*
 * Declares the PVPRoom_GetDuelExecution pair: Arg gives an int sn, and Ret returns an optional
 * user id with a list of DuelExecutionItem entries.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class PVPRoom_GetDuelExecution
    {
        public class Arg : IJsonMessage
        {
            public int sn;
            public Arg(int sn)
            {
                this.sn = sn;
            }
        }

        public class Ret : IJsonMessage
        {
            public long? userId;
            public List<DuelExecutionItem> executions;
            /// <summary>
            /// Neither field is checked, so userId and executions may both be null.
            /// </summary>
            public Ret(long? userId, List<DuelExecutionItem> executions)
            {
                this.userId = userId;
                this.executions = executions;
            }
        }
    }
}
