/*
 * Declares the InstantPVP_Cancel pair: Arg and Ret are empty IJsonMessage types with parameterless
 * constructors.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class InstantPVP_Cancel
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
