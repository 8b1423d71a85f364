/*
 * Declares the RankingPVP_Confirm pair: both Arg and Ret are empty IJsonMessage types with
 * parameterless constructors.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class RankingPVP_Confirm
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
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
