using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 전장 보이기/숨기기 (손패, 카드 상세 창 포함) (컷신 BattlefieldDialogue, PVE 시작, 인피니티 전환이 부른다):
    /// 전장(BattlefieldModule)의 슬롯, 양쪽 리더, 덱/사용한 카드 자리를 켜고 끈다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        public BattlefieldModule Battlefield
        {
            get { return GameSystem.FindModule<BattlefieldModule>(); }
        }

        /// <summary>
        /// 전장을 보인다. 캠페인 인트로(SetupCampaign)로 숨겨 둔 전장도 이것으로 나온다.
        /// </summary>
        public void ShowBattlefield(CampaignDuelSceneParameter parameter)
        {
            var battlefield = Battlefield;
            battlefield.ShowSlots(false);
            battlefield.ShowLeader(false, false);
            battlefield.ShowLeader(true, false);
            battlefield.ShowLibraryAndUsedZone();
        }

        /// <summary>
        /// 전장을 숨긴다: direct 이면 바로, 아니면 천천히.
        /// </summary>
        public void HideBattlefield(bool direct = false)
        {
            var battlefield = Battlefield;
            battlefield.HideSlots();
            battlefield.HideLeader(false);
            battlefield.HideLeader(true);
            battlefield.HideLibraryAndUsedZone(direct);
        }

        public void ShowLibrary()
        {
            Battlefield.ShowLibraryAndUsedZone();
        }

        public void HideLibrary(bool direct)
        {
            Battlefield.HideLibraryAndUsedZone(direct);
        }

        /// <summary>
        /// 내 손패를 숨긴다 (손패 모듈이 HideMyHand 를 받는다).
        /// </summary>
        public void HideMyHand()
        {
            new HideMyHand().Dispatch();
        }

        /// <summary>
        /// 열려 있는 카드 상세 창을 닫는다.
        /// </summary>
        public void HideDetailCard()
        {
            var detailCard = GameSystem.FindModule<ClientMV.UI.DetailCardModule>();
            if (detailCard.IsOpen())
                detailCard.Close();
        }

        /// <summary>
        /// 상대 손패(OpponentPlayerHandModule 의 Root/OpponentPlayerHandLayer/OpponentPlayerHand)를 보이거나 숨긴다.
        /// </summary>
        public void ShowOpponentHand()
        {
            SetOpponentHandActive(true);
        }

        public void HideOpponentHand()
        {
            SetOpponentHandActive(false);
        }

        private static void SetOpponentHandActive(bool active)
        {
            var hand = GameObjectEx.SearchByPath("Root/OpponentPlayerHandLayer/OpponentPlayerHand");
            if (hand != null)
                hand.SetActive(active);
        }

        /// <summary>
        /// 리더가 바뀐 뒤 리더 정보 버튼을 보인다 (장면에는 ShowMyLeaderInfoButton 하나뿐이다).
        /// </summary>
        public void ShowLeaderInfoButton(bool isOpponent)
        {
            var button = ShowMyLeaderInfoButton;
            if (button != null)
                button.SetActive(true);
        }
    }
}
