/*
 * Collects per-player statistics during a duel and times the duel. Records holds one Archive each
 * for Player1 and Player2, created at registration; RecordAction messages add values under a key
 * path, and GetResult reads them back. DuelStart resets and restarts the stopwatch and DuelEnd
 * stops it, so GetElapsedTime gives the last duel's length, or the running time if DuelEnd has not
 * been called.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV
{
    /// <summary>
    /// 클라이언트 전투의 통계정보를 수집하기 위한 모듈
    /// 전투의 결과를 업적 혹은 로그매니저에 전달하는 용도로 사용한다.
    /// </summary>
    class HistoryModule : Module
    {
        public Dictionary<PlayerNo, Archive> Records { get; private set; }

        public override void OnRegistered()
        {
            Records = new Dictionary<PlayerNo, Archive>()
            {
                {PlayerNo.Player1, new Archive()},
                {PlayerNo.Player2, new Archive()} 
            };

            duelStopWatch = new Stopwatch();
        }

        public class RecordAction : MessageBase
        {
            public PlayerNo PlayerNo { get; set; }
            public List<string> Key { get; set; }
            public int Value { get; set; }
        }

        [Handler]
        void OnHandle(RecordAction msg)
        {
            // The dictionary indexer throws KeyNotFoundException for a PlayerNo other than the two
            // seeded keys, and GetResult does the same.
            Records[msg.PlayerNo].Record(msg.Key, msg.Value);
        }

        public int GetResult(PlayerNo target, List<string> key)
        {
            return Records[target].Get(key);
        }

        public int GetResult(PlayerNo target, string key)
        {
            return Records[target].Get(key);
        }

        private Stopwatch duelStopWatch;
        public void DuelStart()
        {
            // Reset comes before Start so that time from a previous duel is not added in.
            duelStopWatch.Reset();
            duelStopWatch.Start();
        }

        public void DuelEnd()
        {
            duelStopWatch.Stop();
        }

        public TimeSpan GetElapsedTime()
        {
            return duelStopWatch.Elapsed;
        }
    }
}
