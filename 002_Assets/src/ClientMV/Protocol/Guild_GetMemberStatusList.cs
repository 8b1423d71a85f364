/*
 * Payloads for fetching guild member statuses. The request is empty, and the reply holds a list of
 * MemberStatus entries in the field membersStatus.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class Guild_GetMemberStatusList
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public List<MemberStatus> membersStatus;
            public Ret(List<MemberStatus> membersStatus)
            {
                this.membersStatus = membersStatus;
            }
        }
    }
}
