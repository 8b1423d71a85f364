using ClientMV.Presentation;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 듀얼 결과: 듀얼 끝 연출(ShowDuelResultShot)이 보낸 결과를 듀얼 모듈이 서버에 알리고(Finish),
    /// 성공하면 듀얼 끝 메시지로 결과 화면에 간다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        [Handler]
        void OnHandle(ShowDuelResultMessage msg)
        {
            duelModule.Finish(msg.Result, () => ExitDuel(false), () => { });
        }

        // PvP 듀얼에 돌아왔을 때 (PvpModule.StartDuel) 듀얼이 이미 끝나 서버에 결과를 알렸거나, 방이 없을 때: 결과 화면으로 간다
        [Handler]
        void OnHandle(ShowDuelResultSceneWhenTimeOutLose msg)
        {
            ExitDuel(false);
        }
    }
}
