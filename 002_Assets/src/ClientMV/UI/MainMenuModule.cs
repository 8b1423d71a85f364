/*
 * Handles home-menu messages and button clicks, turning each into a state switch, a popup-open
 * message or a module call. Ranking reward claims read the reward info and claim the reward, and
 * only then open a rewards popup built by CreatePopupData from the rank and season record. When a
 * state switch into MainMenu completes, the scene's HomeMenuMap is found by name and initialized.
 */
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
        /// <summary>
        /// Empty message types; dispatching one runs the matching handler below.
        /// </summary>
        public class ReceiveChallengeReward : MessageBase { }
        public class ReceiveRankingArenaReward : MessageBase { }
        public class ReceiveRankingBlitzReward : MessageBase { }

        [Handler]
        void OnHandle(ReceiveChallengeReward msg)
        {
            // The challenge reward is forwarded as an arena reward message.
            new BattleMessage.ReceiveArenaReward().Dispatch();
        }

        [Handler]
        void OnHandle(ReceiveRankingArenaReward msg)
        {
            // Arena and blitz rewards follow the same flow, with a different module, popup message
            // and duel type.
            var rankingArenaModule = FindModule<RankingArenaModule>();
            // The nested callbacks set the order: the popup is dispatched only after ReceiveReward
            // calls back, and it uses the info from ReadRewardInfo.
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

        // 메인 메뉴 장면을 다 불러오면 홈 메뉴의 버튼을 잇습니다 (TutorialModule 처럼 장면의 HomeMenuMap 을 이름으로 찾습니다)
        [Handler]
        void OnHandle(MVStateModule.StateSwitchComplete msg)
        {
            var homeMenuMap = GameObjectEx.Find<HomeMenu.HomeMenuMap>("HomeMenuMap");
            // The lookup runs for every completed switch, but Init runs only when the new state is
            // MainMenu and the object was found.
            if (msg.State == MVStateModule.State.MainMenu && homeMenuMap != null)
                homeMenuMap.Init();
        }

        // 홈 메뉴(HomeMenuMap.Init, BannerButton)의 버튼: 그 화면으로 옮기거나 그 팝업을 엽니다
        [Handler("GoTrial")]
        void OnGoTrial(MVUIInputModule.MVUIClick msg) { new MVStateModule.SwitchToOperation().Dispatch(); }

        // 홈 메뉴의 도전(Challenge) 버튼은 도전 시즌(ChallengeModule, InitChallenge)의 버튼이고 작전은 GoTrial 이 따로 받습니다: 배틀 화면의 아레나 버튼(BattleMessage.GoArena)처럼 시즌 중이면 도전 준비 화면으로
        [Handler("GoChallenge")]
        void OnGoChallenge(MVUIInputModule.MVUIClick msg)
        {
            // ShowMessage is passed to the Playable query; a false result leaves the current
            // screen unchanged.
            if (new ChallengeModule.Playable { ShowMessage = true }.Query())
                new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
        }

        // 홈 메뉴의 빠른 대전(QuickPVP) 버튼: 배틀 화면의 랜덤 대전 버튼(BattleMessage.GoRandomPVP, "EnterQuickBattle")처럼 덱을 고르면 상대 찾기로
        [Handler("GoRandomPvp")]
        void OnGoRandomPvp(MVUIInputModule.MVUIClick msg)
        {
            var query = new UnlockMessage.IsAvailableProgressQuery("Matching", true);
            // The popup is blocked only when the query succeeded and reported the feature
            // unavailable; a failed query still lets the deck popup open.
            if (query.Query() && !query.IsAvailable)
                return;

            new ModalModule.OpenDeckSelectPopup
            {
                OnClickSelect = () =>
                {
                    var deckModule = FindModule<DeckModule>();
                    // The current deck becomes the scripted deck and is saved as the recent deck
                    // for RandomPVP, and then matching starts.
                    deckModule.ScriptedDeckInfo = deckModule.CurrentDeckInfo;
                    RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, DuelType.RandomPVP);
                    new MVStateModule.SwitchToMatching(DuelType.RandomPVP).Dispatch();
                }
            }.Dispatch();
        }

        /// <summary>
        /// These mode buttons go through MoveToHelper.MoveToScene, while the others dispatch a
        /// switch message directly.
        /// </summary>
        [Handler("GoSpecialMission")]
        void OnGoSpecialMission(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.SpecialMission, null); }

        [Handler("GoRankedPvp")]
        void OnGoRankedPvp(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.RankStandby, null); }

        [Handler("GoLaboratory")]
        void OnGoLaboratory(MVUIInputModule.MVUIClick msg) { new MVStateModule.SwitchToLaboratory().Dispatch(); }

        [Handler("GoInfinityMode")]
        void OnGoInfinityMode(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.Infinity, null); }

        [Handler("GoBlitzMode")]
        void OnGoBlitzMode(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.Blitz, null); }

        [Handler("EventMode/Show")]
        void OnEventMode(MVUIInputModule.MVUIClick msg) { MoveToHelper.MoveToScene(MVStateModule.State.EventMode, null); }

        [Handler("Mission/Play Campaign")]
        void OnPlayCampaign(MVUIInputModule.MVUIClick msg) { new MVStateModule.SwitchToWorldmap().Dispatch(); }

        [Handler("AttendanceCheck/Show")]
        void OnAttendanceCheck(MVUIInputModule.MVUIClick msg) { new AttendanceCheckMessage.ShowAttendanceCheckPopup().Dispatch(); }

        [Handler("Friends/Show")]
        void OnFriends(MVUIInputModule.MVUIClick msg) { new ModalModule.OpenFriendPopup().Dispatch(); }

        [Handler("MailBox/Show")]
        void OnMailBox(MVUIInputModule.MVUIClick msg) { new ModalModule.OpenMailBoxPopup().Dispatch(); }

        // 이벤트 소식 버튼: 이벤트 화면(EventModeSceneModule)처럼 소식 목록을 서버에서 다시 받고 소식 창을 엽니다
        [Handler("EventNews/Show")]
        void OnEventNews(MVUIInputModule.MVUIClick msg) { FindModule<EventNewsModule>().UpdateEventNews(() => new ModalModule.OpenEventNewsPopup().Dispatch()); }

        // 공지 버튼: 카드 리뉴얼 공지(CardRenewalModule)를 열고 본 것으로 적습니다 (ReddotController 가 공지 표시 키를 저장)
        [Handler("Notice/Show")]
        void OnNotice(MVUIInputModule.MVUIClick msg)
        {
            // The notice popup opens first, and then the indicator update is dispatched.
            FindModule<CardRenewalModule>().OpenDecomposeNoticePopup();
            new ReddotMessage.UpdateNoticeIndicatrStatus().Dispatch();
        }

        /// <summary>
        /// Season is the last ':'-separated part of rankingName, converted with ToInt, plus one:
        /// "a:b:3" gives 4. A null rank becomes 0. Leader comes from the current deck.
        /// </summary>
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
