using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Action;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 듀얼 씬의 메인 모듈: 듀얼 씬이 떠 있는 동안 연출 스케줄러를 등록하고 매 프레임 돌려서,
    /// 큐에 쌓인 샷의 메시지가 시간에 맞춰 씬의 핸들러로 가게 한다.
    /// 나(MyPlayerNo)와 상대(OpponentPlayerNo), 입력 차단 상태를 가진다.
    /// 듀얼(Duel)과 StartDuel, 액션 추가는 DuelSceneMainModule.Duel.cs 에 있다.
    /// </summary>
    public partial class DuelSceneMainModule : Module
    {
        /// <summary>
        /// 플레이어의 듀얼 액션을 듀얼에 더한다.
        /// </summary>
        public class AddActionMessage : MessageBase
        {
            public IDuelAction Action;
            public bool IsYieldContinue = true;
        }

        /// <summary>
        /// 카드 사용 뒤(메인 페이즈, 내 턴) 손패/슬롯 상태를 갱신한다.
        /// </summary>
        public class UpdateAfterUseCardMessage : PresentationMessageBase
        {
            public PlayerNo PlayerNo;
        }

        /// <summary>
        /// 연출 동안 플레이어 입력을 막거나 푼다.
        /// </summary>
        public class SetInputBlockMessage : PresentationMessageBase
        {
            public bool InputBlock;
        }

        public PlayerNo MyPlayerNo { get; private set; }

        public PlayerNo OpponentPlayerNo
        {
            get { return MyPlayerNo == PlayerNo.Player1 ? PlayerNo.Player2 : PlayerNo.Player1; }
        }

        public bool IsInputBlocked { get; private set; }

        /// <summary>
        /// 화면 앞쪽 UI 레이어 (캔버스): 화면 위 투사체, 손패 끌기 등이 여기에 놓인다.
        /// </summary>
        public Transform FrontLayersTransform
        {
            get { return GameObjectEx.Find<Transform>("Root/Front Layers"); }
        }

        /// <summary>
        /// 내 리더 정보를 여는 버튼 (앞쪽 UI 레이어에 있다)
        /// </summary>
        public GameObject ShowMyLeaderInfoButton
        {
            get { return GameObjectEx.SearchByPath("Root/Front UI Layer/ShowMyLeaderInfoButton"); }
        }

        public override void OnRegistered()
        {
            Scheduler.Register();
        }

        public override void OnUnregistering()
        {
            Scheduler.Unregister();
            Scheduler.Clear();
        }

        public override void Update()
        {
            Scheduler.Update(Time.deltaTime);
            EndAutoPhase();
        }

        [Handler]
        void OnHandle(SetInputBlockMessage msg)
        {
            IsInputBlocked = msg.InputBlock;
        }
    }
}
