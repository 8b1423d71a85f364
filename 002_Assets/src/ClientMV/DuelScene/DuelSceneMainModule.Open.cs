using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// DuelSceneMainModule 의 대전 열기: 대전 장면을 다 불러오면 상태 모듈(MVStateModule)이 바꾼 대전(DuelToStart)을 연다.
    /// DebugMenuController.StartDuel 의 순서: 대전을 만들고(InitDuel), 전장을 두 리더로 준비하고, 대전을 시작하고, 내 손패를 준비하고(끌기 배율, 준비 효과) 내 덱의 카드를 손패에 미리 불러 둔다.
    /// </summary>
    public partial class DuelSceneMainModule
    {
        public void OpenDuel(MVStateModule.SwitchToDuel msg)
        {
            DuelFactory.InitDuel(msg.DuelParameter, msg.DuelSceneParameter, null, msg.Duel);
            InitializeBattlefield();
            DuelFactory.StartDuel();

            var myPlayerHand = GameSystem.FindModule<MyPlayerHandModule>();
            if (myPlayerHand != null)
            {
                myPlayerHand.Initialize(MyPlayerNo, EvtaRel.Duel.DuelTypeExtMethod.IsPvp(msg.DuelParameter.Type));
                List<KeyValuePair<string, int>> cardsToBePreloaded = msg.DuelParameter.GetDeckInfo(MyPlayerNo).Cards.Select(cardInfo => new KeyValuePair<string, int>(cardInfo.CardName, cardInfo.Level)).ToList();
                myPlayerHand.Preload(cardsToBePreloaded);
                myPlayerHand.PreloadEnd();
            }
        }

        // 전장을 두 리더로 준비한다 (새 대전을 열 때, 저장해 둔 대전을 이어서 할 때와 기록된 대전을 다시 볼 때)
        internal void InitializeBattlefield()
        {
            var battlefield = GameSystem.FindModule<BattlefieldModule>();
            if (battlefield != null)
            {
                battlefield.Initialize(MyPlayerNo, OpponentPlayerNo, CreateLeaderCard(MyPlayerNo), CreateLeaderCard(OpponentPlayerNo));
            }
        }

        Card CreateLeaderCard(PlayerNo playerNo)
        {
            return DB.CardDataRepository.CreateCard(LeaderCardName(Duel.GetPlayer(playerNo).Leader.Name));
        }

        // 리더가 카드가 아니면 (PlayerMale01 ...) 모르는 이름의 카드(Dummy)로 보인다
        static string LeaderCardName(string leaderName)
        {
            return CardName.HasValue(leaderName) ? leaderName : "Dummy";
        }
    }
}
