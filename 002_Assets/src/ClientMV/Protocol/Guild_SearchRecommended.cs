/*
 * Payloads for a recommended-guild search. The request carries nothing, and the reply returns a
 * list of GuildResponse entries.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_SearchRecommended
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public List<GuildResponse> response;
            public Ret(List<GuildResponse> response)
            {
                this.response = response;
            }
        }
    }
}
