using Melvezo;
using UnityEngine;

namespace ClientMV.DailyMission {
    /// <summary>
    /// 미션 보상 받기를 요청하는 메시지
    /// </summary>
    public class GetMissionRewards : MessageBase {
        /// <summary>
        /// Name of the mission whose rewards are requested.
        /// </summary>
        public string Name;
    }
}
