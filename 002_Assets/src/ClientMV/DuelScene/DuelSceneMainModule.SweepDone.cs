using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 플레이어(PlayerNo) 쪽 전장 정리가 끝났다 (정리 연출이 없는 캠페인 스테이지에서 바로 보낸다).
        /// </summary>
        public class SweepDoneMessage : PresentationMessageBase
        {
            public PlayerNo PlayerNo;
        }
    }
}
