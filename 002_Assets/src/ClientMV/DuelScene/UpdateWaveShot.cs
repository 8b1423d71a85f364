/*
 * Queues one message that passes the wave's turn, clear and failed texts, already formatted as
 * strings, to the wave progress display, adding no duration.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 웨이브 턴 수를 알려주는 프레젠테이션입니다.
    /// </summary>
    public class UpdateWaveShot : PresentationShotBase
    {
        public UpdateWaveShot(string turn, string clear, string failed)
        {
            messages.Add(duration,
                new SetWaveProgressMessage
                {
                    Turn = turn,
                    Clear = clear,
                    Failed = failed
                }
            );
        }
    }
}
