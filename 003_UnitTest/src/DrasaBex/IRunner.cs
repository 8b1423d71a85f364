using System.Collections.Generic;

namespace DrasaBex
{
    // 주어진 유닛 테스트들을 실행하고 결과를 세는 실행기
    public interface IRunner
    {
        void Run(IEnumerable<TestEntry> tests);

        int PassCount { get; }

        int FailCount { get; }
    }
}
