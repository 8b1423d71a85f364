/*
 * Declares the RankingPVP_IsInQueue pair: an empty Arg, and a Ret holding one bool, inQueue, set
 * straight from its constructor.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_IsInQueue
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public bool inQueue;
            public Ret(bool inQueue)
            {
                this.inQueue = inQueue;
            }
        }
    }
}
