using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV
{
    // 매칭 성공 시 보내지는 메시지
    class RankingPVPMatchReadyMessage : RankingPVPMatchMessage
    {
    }
}
