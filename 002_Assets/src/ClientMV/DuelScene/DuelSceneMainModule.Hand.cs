using ClientMV.UI;
using Melvezo;

namespace ClientMV.DuelScene
{
    public partial class DuelSceneMainModule
    {
        /// <summary>
        /// 메인 페이즈가 시작될 때(와 카드 사용 뒤) 그 페이즈가 내 것인지 손패와 상세 카드 팝업에 알리고,
        /// 손패 카드마다 낼 수 있는지(사용 가능 / 회색)를 다시 정한다.
        /// </summary>
        [Handler]
        void OnHandle(UpdateAfterUseCardMessage msg)
        {
            bool isMyMainTurn = msg.PlayerNo == MyPlayerNo;

            var detailCard = GameSystem.FindModule<DetailCardModule>();
            if (detailCard != null)
            {
                detailCard.IsMyPlayerMyMainTurn = isMyMainTurn;
            }

            var myPlayerHand = GameSystem.FindModule<MyPlayerHandModule>();
            if (myPlayerHand != null)
            {
                myPlayerHand.IsMyTurnAndPhase = isMyMainTurn;
                myPlayerHand.UpdateDisableAll();
            }
        }
    }
}
