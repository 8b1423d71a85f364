using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    // 친구 목록 화면(FriendModule.FriendSync)이 부르는 호출: 친구와 신청한/받은 유저의 정보 (유저 ID → UserCacheItem)
    public class Friend_Sync
    {
        public class Arg : IJsonMessage
        {
            public Arg()
            {
            }
        }

        public class Ret : IJsonMessage
        {
            public Dictionary<long, UserCacheItem> userCaches;
            public Ret(Dictionary<long, UserCacheItem> userCaches)
            {
                this.userCaches = userCaches;
            }
        }
    }
}
