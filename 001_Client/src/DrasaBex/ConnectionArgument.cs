using System.Collections.Generic;

namespace DrasaBex
{
    /// <summary>
    /// Plain mutable settings; ServerEndpoint and GameName have no defaults and stay null unless
    /// set.
    /// </summary>
    public class ConnectionArgument
    {
        public string ServerEndpoint;
        public string GameName;

        public int[] ConnectTimeoutMS = new int[] { 1000, 2000, 3000 }; // 최초 연결 타임아웃 시간. 이 길이로 재시도 횟수가 결정됩니다.
        public int ConnectionFailureWaitMS = 1000; // 연결에 한번 실패한 후 기다리는 시간
        public int CommunicationTimeoutMS = 5000; // 로그인, SessionRepair, 게임 통신 시의 타임아웃

        public Dictionary<string, string> LoginParameters = new Dictionary<string, string>();

        public bool UseWeakEncryption = true;
    }
}
