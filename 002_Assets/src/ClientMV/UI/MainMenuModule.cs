using System;
using System.Linq;
using ClientMV.Protocol;
using ClientMV.UI.Battle;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.UI
{
    // 홈 메뉴(HomeMenuMap)의 시즌 보상 받기 버튼이 보내는 메시지를 처리합니다.
    public class MainMenuModule : Module
    {
        public class ReceiveChallengeReward : MessageBase { }
        public class ReceiveRankingArenaReward : MessageBase { }
        public class ReceiveRankingBlitzReward : MessageBase { }

        [Handler]
        void OnHandle(ReceiveChallengeReward msg)
        {
            new BattleMessage.ReceiveArenaReward().Dispatch();
        }

        [Handler]
        void OnHandle(ReceiveRankingArenaReward msg)
        {
            var rankingArenaModule = FindModule<RankingArenaModule>();
            rankingArenaModule.ReadRewardInfo(info => rankingArenaModule.ReceiveReward(() =>
                new ModalModule.OpenRankingArenaRewardsPopup { PopupData = CreatePopupData(DuelType.RankingPVP, info.rank, info.record) }.Dispatch()));
        }

        [Handler]
        void OnHandle(ReceiveRankingBlitzReward msg)
        {
            var blitzArenaModule = FindModule<BlitzArenaModule>();
            blitzArenaModule.ReadRewardInfo(info => blitzArenaModule.ReceiveReward(() =>
                new ModalModule.OpenRankingBlitzRewardsPopup { PopupData = CreatePopupData(DuelType.BlitzPVP, info.rank, info.record) }.Dispatch()));
        }

        RankingArenaRewardsPopup.PopupData CreatePopupData(DuelType duelType, int? rank, SeasonRecordRow record)
        {
            return new RankingArenaRewardsPopup.PopupData
            {
                DuelType = duelType,
                UserName = FindModule<ServerDataModule>().UserName,
                Leader = DeckModule.GetInstance().CurrentDeckInfo.LeaderCard,
                Season = record.rankingName.Split(':').Last().ToInt() + 1,
                Tier = record.tier,
                Rank = rank ?? 0,
                Score = record.tierScore,
                Win = record.win,
                Lose = record.lose,
                Concede = record.concede,
            };
        }
    }
}
