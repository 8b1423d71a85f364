/*
 * Declares the PVPRoom_Concede pair: Arg and Ret are empty IJsonMessage types with parameterless
 * constructors.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPRoom_Concede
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
