using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    // 친구 목록 화면(FriendModule.GetOnlineFriendListAsync)이 부르는 호출: 접속 중인 친구와 그 대전 상태 (대전 중이 아니면 null)
    public class Friend_GetOnlineFriendList
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public List<OnlineFriend> result;
            public Ret(List<OnlineFriend> result)
            {
                this.result = result;
            }
        }
    }
}
