/*
 * Turns the end of a duel into the next client state. The DuelEndMessage handler first deletes the
 * saved duel snapshot, then branches on the duel type. Stage-like modes go through StageEnd, which
 * shows either a comics scene or a result screen with stage rewards; Infinity also compares the
 * new ranking with the previous record. Versus-style modes go through PvpEnd and server PVE modes
 * through PveEnd. Both build a ShowResultView summary from HistoryModule card counts, and rewards
 * come from RewardModule. Challenge and Elimination results are dispatched only after an
 * asynchronous ranking read, and lastPvpWin must be recorded by RecordLastPvpResult before the end
 * message arrives so that the ranking and blitz screens can show it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.DuelResult;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using DrasaBex;
using UnityEngine;
using Object = UnityEngine.Object;
using DuelType = EvtaRel.Duel.DuelType;
using static ClientMV.UI.PVP.ResultView;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Does not create states itself. It only dispatches MVStateModule switch messages, so each
    /// branch below decides exactly one next screen, or a coroutine that leads to a modal.
    /// </summary>
    public class DuelSceneEndModule : Module
    {
        /// <summary>
        /// The modules injected here are read only inside the handler paths. storyModule serves
        /// Infinity records, rewardModule builds every reward result, historyModule supplies card
        /// usage counts, and arenaModule and eliminationModule supply tier and ranking data.
        /// </summary>
        [Injection]
        private StoryModule storyModule;
        [Injection]
        private RewardModule rewardModule;
        [Injection]
        private MailModule mailModule;
        [Injection]
        private HistoryModule historyModule;
        [Injection]
        private ChallengeModule arenaModule;
        [Injection]
        private EliminationModule eliminationModule;

        /// <summary>
        /// Used only by the Infinity path, as a fallback source for the previous rank, wave and
        /// turn when storyModule has no rank in memory.
        /// </summary>
        [Injection]
        private PlayerPrefsModule playerPrefsModule;

        /// <summary>
        /// 최근 랭킹 PVP 승패 여부
        /// </summary>
        private bool lastPvpWin;

        /// <summary>
        /// Resets the flag on registration. A ranking or blitz result shown before any
        /// RecordLastPvpResult call therefore reports no previous win.
        /// </summary>
        public override void OnRegistered()
        {
            this.lastPvpWin = false;
        }

        /// <summary>
        /// Copies lastWin from the last season data of the matching ranking manager. Ranking types
        /// use DuelRankingManagerModule and blitz server types use BlitzDuelRankingManagerModule.
        /// For any other type, such as FriendPVP, managerModule stays null and lastPvpWin keeps its
        /// old value. The same happens if FindModule returns null.
        /// </summary>
        public void RecordLastPvpResult(DuelType duelType)
        {
            RankingManagerModule managerModule = null;
            switch (duelType)
            {
                case DuelType.RankingPVP:
                case DuelType.RankingPVE:
                    managerModule = GameSystem.FindModule<DuelRankingManagerModule>();
                    break;
                case DuelType.BlitzPVP:
                case DuelType.BlitzServerPVE:
                    managerModule = GameSystem.FindModule<BlitzDuelRankingManagerModule>();
                    break;
            }

            if (managerModule != null)
            {
                var lastSeasonData = managerModule.GetLastSeasonData();
                this.lastPvpWin = lastSeasonData.lastWin;
            }
        }

        /// <summary>
        /// The snapshot is deleted before any branching, so it is removed even for the default
        /// branch. That branch only logs an error for an unhandled type and dispatches nothing,
        /// which leaves the player on the current state.
        /// </summary>
        [Handler]
        private void OnHandle(DuelEndMessage msg)
        {
            //NOTE. 듀얼을 끝낼 때 듀얼 스냅샷을 삭제.(안 그러면 다시 복구됨)
            DuelSnapshot.DeleteData();

            //NOTE. 현재 스테이지 데이터는 주어진 메시지의 듀얼 타입에 따라서 어떤 데이터 테이블을 읽어올지 결정한다.
            //NOTE. 현재 듀얼 타입에 따라 각기 다른 처리를 해준다.
            switch (msg.DuelType)
            {
                // 스테이지 데이터 사용
                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.OriginalStory:
                case DuelType.Trial:
                case DuelType.BlitzPVE:
                case DuelType.BlitzTrial:
                case DuelType.Infinity:
                    this.StageEnd(msg);
                    break;
                // PVP 데이터 사용
                case DuelType.FriendPVP:
                case DuelType.RandomPVP:
                case DuelType.Challenge:
                    // Challenge shares the plain PVP reward generation with friend and random
                    // duels. PvpEnd still gives it its own ranking-based result branch.
                    this.PvpEnd(msg, this.rewardModule.GeneratePvpRewards(msg));
                    break;
                // Ranking PVP 데이터 사용
                case DuelType.RankingPVP:
                case DuelType.RankingPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                    this.PvpEnd(msg, this.rewardModule.GenerateRankingRewards(msg));
                    break;
                // Labolatory PVP 데이터 사용
                case DuelType.LabArena:
                    this.PvpEnd(msg, this.rewardModule.GenerateLabArenaRewards(msg));
                    break;
                case DuelType.PVE:
                case DuelType.ServerPVE:
                    this.PveEnd(msg, this.rewardModule.GenerateServerPveRewards());
                    break;
                // Roguelike skips reward generation and result screens here. A loss sets IsReset
                // to true and a win sets it to false before switching back to the roguelike state.
                case DuelType.Roguelike:
                    new MVStateModule.SwitchToRoguelike
                    {
                        IsReset = !msg.IsWin
                    }.Dispatch();
                    break;
                // Elimination reuses the PVP reward generator. PvpEnd then gives it a separate
                // tier and ranking flow.
                case DuelType.Elimination:
                    this.PvpEnd(msg, this.rewardModule.GeneratePvpRewards(msg));
                    break;
                default:
                    Debug.LogError("NOT IMPLEMENTED DUEL MODE : " + msg.DuelType);
                    break;
            }
        }

        /// <summary>
        /// Swaps names and player numbers by IsWin, so the summary always lists the winner first.
        /// For example, with IsWin false the winner is OpponentName with OpponentPlayerNo and the
        /// loser is MyName with MyPlayerNo. The ShowResultView built here is shared by every branch
        /// of the switch below.
        /// </summary>
        private void PvpEnd(DuelEndMessage end, DuelRewardResult rewardResult)
        {
            string winner = end.IsWin ? end.DuelSceneParameter.MyName : end.DuelSceneParameter.OpponentName;
            string loser = end.IsWin ? end.DuelSceneParameter.OpponentName : end.DuelSceneParameter.MyName;
            PlayerNo winnerNo = end.IsWin ? end.MyPlayerNo : end.OpponentPlayerNo;
            PlayerNo loserNo = end.IsWin ? end.OpponentPlayerNo : end.MyPlayerNo;

            // Each list holds one card type name. HistoryModule.GetResult is asked for a total per
            // player and per type, giving four counts: characters and action cards for the winner
            // and for the loser.
            List<string> cardTypeNames = new List<string> { "Recruit" };
            List<string> actionCardTypeNames = new List<string> { "ActionCard" };
            int characterCardOfWinner = historyModule.GetResult(winnerNo, cardTypeNames);
            int actionCardOfWinner = historyModule.GetResult(winnerNo, actionCardTypeNames);
            int characterCardOfLoser = historyModule.GetResult(loserNo, cardTypeNames);
            int actionCardOfLoser = historyModule.GetResult(loserNo, actionCardTypeNames);

            TimeSpan duelTime = end.DuelTime;

            var pvpData = new ShowResultView
            {
                DuelType = end.DuelType,
                Winner = winner,
                Loser = loser,
                WinnerNo = winnerNo,
                LoserNo = loserNo,
                ElapsedTime = duelTime,
                UsedCharacterCardOfWinner = characterCardOfWinner,
                UsedActionCardOfWinner = actionCardOfWinner,
                UsedCharacterCardOfLoser = characterCardOfLoser,
                UsedActionCardOfLoser = actionCardOfLoser
            };

            // The ranking, lab arena and blitz branches cast DuelSceneParameter with "as". If the
            // parameter is not a PVPDuelSceneParameter, DsParam becomes null instead of throwing.
            switch (end.DuelType)
            {
                case DuelType.RankingPVP:
                case DuelType.RankingPVE:
                    new MVStateModule.SwitchToRankResult
                    {
                        PvpData = pvpData,
                        IsWin = end.IsWin,
                        LastWin = this.lastPvpWin,
                        MyPlayerNo = end.MyPlayerNo,
                        DsParam = end.DuelSceneParameter as PVPDuelSceneParameter,
                        ElapsedTime = duelTime,
                        RewardResult = rewardResult,
                    }.Dispatch();
                    break;
                case DuelType.LabArena:
                    new MVStateModule.SwitchToLabArenaResult
                    {
                        PvpData = pvpData,
                        IsWin = end.IsWin,
                        MyPlayerNo = end.MyPlayerNo,
                        DsParam = end.DuelSceneParameter as PVPDuelSceneParameter,
                        RewardResult = rewardResult,
                    }.Dispatch();
                    break;
                case DuelType.BlitzPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                    new MVStateModule.SwitchToBlitzResult
                    {
                        PvpData = pvpData,
                        IsWin = end.IsWin,
                        LastWin = this.lastPvpWin,
                        MyPlayerNo = end.MyPlayerNo,
                        DsParam = end.DuelSceneParameter as PVPDuelSceneParameter,
                        ElapsedTime = duelTime,
                        RewardResult = rewardResult,
                    }.Dispatch();
                    break;
                // When the arena is no longer available, no result screen is dispatched at all.
                // The coroutine returns to the main menu and shows the season-over dialogue
                // instead, and the break skips the ranking read.
                case DuelType.Challenge:
                    //NOTE. 시즌이 끝났는지 여부는 클라 시간 비교해서 체크하면 됨
                    if (!this.arenaModule.IsAvailableArena())
                    {
                        //NOTE. 데이터 갱신으로 인해 챌린지 탭 진입 시 모달 출력
                        Chore.Execute(this.SwitchSceneAsyncOnChallengeSeasonEnd);
                        break;
                    }

                    // The score and tier are captured before ReadRanking refreshes the data.
                    // MyScore and MyTier take precedence, and PreMyInfo fills in when they are
                    // null. The lambda later compares the refreshed values against these captured
                    // ones.
                    int preScore = arenaModule.MyScore ?? arenaModule.PreMyInfo.tierScore;
                    var preTier = arenaModule.MyTier ?? arenaModule.PreMyInfo.tier;
                    var preTierData = AdvancedArenaDataRepository.GetTierData(preTier);
                    int preTierIndex = preTierData.Index;
                    // The result screen is dispatched only from inside this callback, so nothing
                    // is shown until the ranking read completes. The callback ignores its four
                    // arguments and reads the refreshed info through ReadMyInfo instead.
                    arenaModule.ReadRanking(null, (my_, top_, near_, friends_) =>
                    {
                        var myInfo = arenaModule.ReadMyInfo();

                        //NOTE. 티어 보너스 계산
                        var nowTier = arenaModule.MyTier ?? myInfo.tier;

                        //NOTE. 현재 티어에서 승리/패배 점수 계산
                        var tierData = AdvancedArenaDataRepository.GetTierData(nowTier);

                        //NOTE. 오늘 첫번째 게임(승/패/포기)인지 여부
                        bool firstGameToday = (myInfo.win + myInfo.lose + myInfo.concede) == 1;
                        // When the refreshed totals of win, lose and concede add up to 1, the
                        // captured preScore is rebuilt from the current score. The tier's WinScore
                        // or LoseScore is subtracted from it. For example, tierScore 120 with a
                        // WinScore of 20 gives preScore 100, so ScoreVariation shows +20. The same
                        // condition schedules the season push notifications.
                        if (firstGameToday)
                        {
                            this.CreateArenaPush();

                            if (end.IsWin)
                            {
                                // On a win, the current tier's win score is used when the tier
                                // index did not exceed the pre-duel index; otherwise the pre-duel
                                // tier's score is used. On a loss the comparison flips to >=, so
                                // the lose score also comes from the tier the change started from.
                                var resolvedTier = tierData.Index <= preTierIndex ? myInfo.tier : preTier;
                                var preBonus = AdvancedArenaDataRepository.GetTierData(resolvedTier).WinScore;
                                preScore = myInfo.tierScore - preBonus;
                            }
                            else
                            {
                                var resolvedTier = tierData.Index >= preTierIndex ? myInfo.tier : preTier;
                                var preBonus = AdvancedArenaDataRepository.GetTierData(resolvedTier).LoseScore;
                                preScore = myInfo.tierScore - preBonus;
                            }
                        }

                        //NOTE. 오늘 획득한 승리점수
                        var todaysWin = this.arenaModule.GetWinCount();

                        int win = myInfo.win;
                        int lose = myInfo.lose;
                        int concede = myInfo.concede;

                        //NOTE. 승률 = win / (win + lose + concede)
                        float winningRate = (win * 100f) / ((float) (win + lose + concede));

                        // A missing rank counts as 0, which makes the ratio 0. Otherwise the rank
                        // is divided by the size of the Top list, so rank 5 out of 200 entries
                        // gives 2.5. An empty Top list gives a float division by zero, which does
                        // not throw.
                        int myRank = this.arenaModule.MyRank ?? 0;
                        int total = this.arenaModule.Top.Count;
                        
                        //NOTE. 랭킹 비율은 내가 상위 몇%에 랭크해 있는지를 의미한다.
                        float rankRatio = (myRank * 100f) / total;

                        // Exp and Score both carry the current tierScore, and ExpMax is the
                        // current tier's ScoreMaxRange. ScoreVariation is the difference from the
                        // possibly rebuilt preScore. TierIndex and PreTierIndex together let the
                        // screen tell whether the tier changed.
                        ClientMV.UI.DuelResult.DuelResultUI.ChallengeResultData resultData = new ClientMV.UI.DuelResult.DuelResultUI.ChallengeResultData
                        {
                            Rank = myRank,
                            RankRatio = rankRatio,
                            Tier = nowTier,
                            TierIcon = tierData.Icon,
                            TierIndex = tierData.Index,
                            PreTierIndex = preTierIndex,
                            Exp = myInfo.tierScore,
                            ExpMax = tierData.ScoreMaxRange,
                            Score = myInfo.tierScore,
                            ScoreVariation = myInfo.tierScore - preScore,
                            Win = myInfo.win,
                            TodaysWin = todaysWin,
                            Lose = myInfo.lose,
                            Concede = myInfo.concede,
                            WinningRate = winningRate,
                        };

                        // Only this branch and the Elimination branch fill a type-specific result
                        // block. StageData stays null because versus duels have no stage.
                        new MVStateModule.SwitchToDuelResult
                        {
                            PvpData = pvpData,
                            StageData = null,
                            IsWin = end.IsWin,
                            DsParam = end.DuelSceneParameter,
                            RewardResult = rewardResult,
                            ChallengeResultData = resultData,
                            LastAttackerName = end.LastAttackerName,
                            MyLeaderName = end.MyLeaderName,
                        }.Dispatch();
                    });
                    break;
                // Mirrors the Challenge branch, with three differences: the values come from
                // eliminationModule and EliminationTierDataRepository, the season-end path returns
                // to the Laboratory state, and the result goes into EliminationResultData.
                case DuelType.Elimination:
                    if (!this.eliminationModule.IsAvailableTime())
                    {
                        //NOTE. 데이터 갱신으로 인해 챌린지 탭 진입 시 모달 출력
                        Chore.Execute(this.SwitchSceneAsyncOnEliminationSeasonEnd);
                        break;
                    }

                    // Same capture rule as the Challenge branch. The cached score and tier win
                    // over the PreMyInfo values, and both locals are read inside the later
                    // callback.
                    int eliminationPreScore = eliminationModule.MyScore ?? eliminationModule.PreMyInfo.tierScore;
                    var eliminationPreTier = eliminationModule.MyTier ?? eliminationModule.PreMyInfo.tier;
                    var eliminationPreTierData = EliminationTierDataRepository.GetTierData(eliminationPreTier);
                    int eliminationPreTierIndex = eliminationPreTierData.Index;
                    eliminationModule.ReadRanking(null, (my_, top_, near_, friends_) =>
                    {
                        var myInfo = eliminationModule.ReadMyInfo();

                        //NOTE. 티어 보너스 계산
                        var nowTier = eliminationModule.MyTier ?? myInfo.tier;

                        //NOTE. 현재 티어에서 승리/패배 점수 계산
                        var tierData = EliminationTierDataRepository.GetTierData(nowTier);

                        //NOTE. 오늘 첫번째 게임(승/패/포기)인지 여부
                        bool firstGameToday = (myInfo.win + myInfo.lose + myInfo.concede) == 1;
                        // Uses the same first-game-of-the-day rule as the Challenge branch. The
                        // win and lose scores now come from the elimination tier table, and the
                        // call to CreateArenaPush is the same one used there.
                        if (firstGameToday)
                        {
                            this.CreateArenaPush();

                            if (end.IsWin)
                            {
                                var resolvedTier = tierData.Index <= eliminationPreTierIndex ? myInfo.tier : eliminationPreTier;
                                var preBonus = EliminationTierDataRepository.GetTierData(resolvedTier).WinScore;
                                eliminationPreScore = myInfo.tierScore - preBonus;
                            }
                            else
                            {
                                var resolvedTier = tierData.Index >= eliminationPreTierIndex ? myInfo.tier : eliminationPreTier;
                                var preBonus = EliminationTierDataRepository.GetTierData(resolvedTier).LoseScore;
                                eliminationPreScore = myInfo.tierScore - preBonus;
                            }
                        }
                        
                        //NOTE. 오늘 획득한 승리점수
                        var todaysWin = this.eliminationModule.GetWinCount();

                        int win = myInfo.win;
                        int lose = myInfo.lose;
                        int concede = myInfo.concede;

                        //NOTE. 승률 = win / (win + lose + concede)
                        float winningRate = (win * 100f) / ((float) (win + lose + concede));

                        // Same rank-ratio rule as the Challenge branch. A missing rank becomes 0,
                        // and the divisor is the size of eliminationModule's Top list.
                        int myRank = this.eliminationModule.MyRank ?? 0;
                        int total = this.eliminationModule.Top.Count;
                        
                        //NOTE. 랭킹 비율은 내가 상위 몇%에 랭크해 있는지를 의미한다.
                        float rankRatio = (myRank * 100f) / total;

                        ClientMV.UI.DuelResult.DuelResultUI.EliminationResultData resultData = new ClientMV.UI.DuelResult.DuelResultUI.EliminationResultData
                        {
                            Rank = myRank,
                            RankRatio = rankRatio,
                            Tier = nowTier,
                            TierIcon = tierData.Icon,
                            TierIndex = tierData.Index,
                            PreTierIndex = eliminationPreTierIndex,
                            Exp = myInfo.tierScore,
                            ExpMax = tierData.ScoreMaxRange,
                            Score = myInfo.tierScore,
                            ScoreVariation = myInfo.tierScore - eliminationPreScore,
                            Win = myInfo.win,
                            TodaysWin = todaysWin,
                            Lose = myInfo.lose,
                            Concede = myInfo.concede,
                            WinningRate = winningRate,
                        };

                        // Dispatched from inside the elimination ranking callback. Nothing is
                        // shown until that read completes.
                        new MVStateModule.SwitchToDuelResult
                        {
                            PvpData = pvpData,
                            StageData = null,
                            IsWin = end.IsWin,
                            DsParam = end.DuelSceneParameter,
                            RewardResult = rewardResult,
                            EliminationResultData = resultData,
                            LastAttackerName = end.LastAttackerName,
                            MyLeaderName = end.MyLeaderName,
                        }.Dispatch();
                    });
                    break;
                // Reached by FriendPVP, RandomPVP and any other type not listed above. It shows
                // the plain result screen with the summary and the rewards only.
                default:
                    new MVStateModule.SwitchToDuelResult
                    {
                        PvpData = pvpData,
                        StageData = null,
                        IsWin = end.IsWin,
                        DsParam = end.DuelSceneParameter,
                        RewardResult = rewardResult,
                        LastAttackerName = end.LastAttackerName,
                        MyLeaderName = end.MyLeaderName,
                    }.Dispatch();
                    break;
            }
        }

        /// <summary>
        /// Switches to the main menu only if the client is not already there. It then waits one
        /// update so that a transition has a chance to begin, waits while SceneTransition reports a
        /// transition in progress, and waits for OnDisplaying before opening the season-over
        /// dialogue. If no SceneTransition module is found, the wait loop is skipped.
        /// </summary>
        private IEnumerator SwitchSceneAsyncOnChallengeSeasonEnd()
        {
            var stateModule = GameSystem.FindModule<MVStateModule>();
            if (stateModule.CurrentState != MVStateModule.State.MainMenu)
            {
                new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
            }

            yield return WaitFor.Update();

            //NOTE. 씬 전환 중이면 여기서 대기
            var transition = GameSystem.FindModule<ClientMV.Presentation.SceneTransition>();
            while (transition != null && transition.InTransition())
            {
                yield return WaitFor.Update();
            }

            yield return WaitFor.OnDisplaying();

            new ModalModule.OpenDialogueMessage
            {
                Description = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Challenge/SeasonOverMessage"),
                ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm")
            }.Dispatch();
        }

        /// <summary>
        /// Same sequence as the Challenge version. The target state is Laboratory and the dialogue
        /// uses the elimination season-over text.
        /// </summary>
        private IEnumerator SwitchSceneAsyncOnEliminationSeasonEnd()
        {
            var stateModule = GameSystem.FindModule<MVStateModule>();
            if (stateModule.CurrentState != MVStateModule.State.Laboratory)
            {
                new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
            }

            yield return WaitFor.Update();

            //NOTE. 씬 전환 중이면 여기서 대기
            var transition = GameSystem.FindModule<ClientMV.Presentation.SceneTransition>();
            while (transition != null && transition.InTransition())
            {
                yield return WaitFor.Update();
            }

            yield return WaitFor.OnDisplaying();

            new ModalModule.OpenDialogueMessage
            {
                Description = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Elimination/SeasonOverMessage"),
                ConfirmText = ClientMV.Data.DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm")
            }.Dispatch();
        }

        /// <summary>
        /// Both the stage data and the follow-up comics scene come from StoryModeConverter for the
        /// given duel type. Infinity always shows a result screen after a ranking read. Other stage
        /// types show comics when a scene name is returned, and a result screen otherwise.
        /// </summary>
        private void StageEnd(DuelEndMessage msg)
        {
            // 지정된 스테이지 타입의 데이터를 가져옵니다.
            var stageData = StoryModeConverter.GetStageData(msg.DuelType, msg);

            //NOTE. 컷신을 보여줄지에 대한 스테이지 여부(다음에 몇번 스테이지를 플레이하는지에 따라서 컷신 유무가 판단된다)
            var afterComicsScene = StoryModeConverter.GetAfterComicsScene(msg.DuelType, msg);

            if (msg.DuelType == DuelType.Infinity)
            {
                // The previous rank, wave and turn are read before ReadInfinityRanking runs. The
                // new-record flags compare against these values, so reading them inside the
                // callback could already see the new record.
                var rewardResult = this.rewardModule.GenerateStageReward(msg, stageData);
                var prevRank = this.storyModule.InfinityRank;
                var prevWave = this.storyModule.InfinityWave;
                var prevTurn = this.storyModule.InfinityTurn;

                var totalRewardList = new List<ProductData>();

                // Rewards is a sequence of reward groups. Every group is flattened into one
                // ProductData list, which the result screen shows as the total.
                foreach (var rewars in rewardResult.Rewards)
                {
                    totalRewardList.AddRange(rewars.Select(x => new ProductData(x)));
                }
                
                // The fallback runs only when storyModule has no rank in memory and PlayerPrefs
                // holds a rank key. Wave and turn are then read from PlayerPrefs as well, so all
                // three values come from the same source.
                if (!prevRank.HasValue && this.playerPrefsModule.HasKey(nameof(storyModule.InfinityRank)))
                {
                    prevRank = this.playerPrefsModule.GetInt(nameof(storyModule.InfinityRank));
                    prevWave = this.playerPrefsModule.GetInt(nameof(storyModule.InfinityWave));
                    prevTurn = this.playerPrefsModule.GetInt(nameof(storyModule.InfinityTurn));
                }
                
                this.storyModule.ReadInfinityRanking( rank =>
                {
                    ClientMV.UI.DuelResult.DuelResultUI.InfinityResultData resultData = null;
                    // Every new-record flag is true when no previous value exists. TurnNewRecord
                    // also requires the same floor as before and fewer turns. For example, with
                    // previous wave 5 and turn 40, floor 5 with 35 turns is a turn record. Floor 6
                    // is a wave record instead, and the turn flag stays false.
                    if (rank.myInfo != null)
                    {
                        resultData = new ClientMV.UI.DuelResult.DuelResultUI.InfinityResultData()
                        {
                            CurrentWave = stageData.Number,
                            CurruntTurn = Mathf.Max(1, Melvezo.GameSystem.FindModule<DuelModule>().Duel.InfinityTotalTurn),
                            Rank = rank.myInfo.rank,
                            Wave = rank.myInfo.floor,
                            Turn = rank.myInfo.totalTurn,
                            RankNewRecord = !prevRank.HasValue || rank.myInfo.rank < prevRank.Value,
                            TurnNewRecord = !prevTurn.HasValue || rank.myInfo.floor == prevWave && prevWave.HasValue && rank.myInfo.totalTurn < prevTurn.Value,
                            WaveNewRecord = !prevWave.HasValue || rank.myInfo.floor > prevWave.Value,
                            TotalRewardList = totalRewardList
                        };
                    }
                    //NOTE. 보상은 받았지만 무승부나 다른 이유로 랭킹을 하나도 못찍은 경우
                    else
                    {
                        // Without myInfo there is no ranking entry to compare against. Only the
                        // wave, the turn and the rewards are set, and every record flag keeps its
                        // default of false.
                        resultData = new ClientMV.UI.DuelResult.DuelResultUI.InfinityResultData()
                        {
                            CurrentWave = stageData.Number,
                            CurruntTurn = Mathf.Max(1, Melvezo.GameSystem.FindModule<DuelModule>().Duel.InfinityTotalTurn),
                            TotalRewardList = totalRewardList
                        };
                    }
                    new MVStateModule.SwitchToDuelResult
                    {
                        StageData = stageData,
                        IsWin = msg.IsWin,
                        RewardResult = rewardResult,
                        LastAttackerName = msg.LastAttackerName,
                        MyLeaderName = msg.MyLeaderName,
                        DsParam = msg.DuelSceneParameter,
                        InfinityReultsData = resultData
                    }.Dispatch();
                });
            }
            else
            {
                // Stage rewards are generated only on this path. When a comics scene follows, no
                // reward result is generated here and the stage ID is passed on to the comics
                // state.
                if (afterComicsScene.IsNullOrEmpty())
                {
                    var rewardResult = this.rewardModule.GenerateStageReward(msg, stageData);
                    new MVStateModule.SwitchToDuelResult
                    {
                        StageData = stageData,
                        IsWin = msg.IsWin,
                        RewardResult = rewardResult,
                        LastAttackerName = msg.LastAttackerName,
                        MyLeaderName = msg.MyLeaderName,
                        DsParam = msg.DuelSceneParameter,
                    }.Dispatch();
                }
                else
                {
                    new MVStateModule.SwitchToCampaignComics
                    {
                        SceneName = afterComicsScene,
                        ComicsStageID = stageData.ID
                    }.Dispatch();
                }
            }
        }

        /// <summary>
        /// Builds the same winner and loser summary as PvpEnd. The result is always the plain duel
        /// result screen, with no ranking, tier or season handling.
        /// </summary>
        private void PveEnd(DuelEndMessage end, DuelRewardResult rewardResult)
        {
            string winner = end.IsWin ? end.DuelSceneParameter.MyName : end.DuelSceneParameter.OpponentName;
            string loser = end.IsWin ? end.DuelSceneParameter.OpponentName : end.DuelSceneParameter.MyName;
            PlayerNo winnerNo = end.IsWin ? end.MyPlayerNo : end.OpponentPlayerNo;
            PlayerNo loserNo = end.IsWin ? end.OpponentPlayerNo : end.MyPlayerNo;

            List<string> cardTypeNames = new List<string> { "Recruit" };
            List<string> actionCardTypeNames = new List<string> { "ActionCard" };
            int characterCardOfWinner = historyModule.GetResult(winnerNo, cardTypeNames);
            int actionCardOfWinner = historyModule.GetResult(winnerNo, actionCardTypeNames);
            int characterCardOfLoser = historyModule.GetResult(loserNo, cardTypeNames);
            int actionCardOfLoser = historyModule.GetResult(loserNo, actionCardTypeNames);

            TimeSpan duelTime = end.DuelTime;

            var pvpData = new ShowResultView
            {
                DuelType = end.DuelType,
                Winner = winner,
                Loser = loser,
                WinnerNo = winnerNo,
                LoserNo = loserNo,
                ElapsedTime = duelTime,
                UsedCharacterCardOfWinner = characterCardOfWinner,
                UsedActionCardOfWinner = actionCardOfWinner,
                UsedCharacterCardOfLoser = characterCardOfLoser,
                UsedActionCardOfLoser = actionCardOfLoser
            };

            new MVStateModule.SwitchToDuelResult
            {
                PvpData = pvpData,
                StageData = null,
                IsWin = end.IsWin,
                DsParam = end.DuelSceneParameter,
                RewardResult = rewardResult,
                LastAttackerName = end.LastAttackerName,
                MyLeaderName = end.MyLeaderName,
            }.Dispatch();
        }

        /// <summary>
        /// Does nothing when there is no last season or it has no end time. Otherwise the end time
        /// is converted as UTC and then to local time, and two local pushes are scheduled: a
        /// closing notice one hour before the end and a reward notice one hour after it. For
        /// example, an end at 18:00 local time schedules pushes at 17:00 and 19:00.
        /// </summary>
        private void CreateArenaPush()
        {
            var season = this.arenaModule.LastSeason;
            if (season != null && season.endTime != null)
            {
                var timezone = TimeZone.CurrentTimeZone;
                DateTime seasonEndTime = timezone.ToLocalTime(season.endTime.Value.ToDateTime(Timezone.UTC));

                var preTime = seasonEndTime.AddHours(-1d);
                new ToyModule.ToyLocalPush()
                {
                    localPushType = ToyModule.LocalPushType.ChallengeClose,
                    pushMsg = LocalizationDataRepository.TranslateText("Text/Push/ArenaEnd"),
                    sendTime = preTime,
                }.Dispatch();

                var postTime = seasonEndTime.AddHours(1d);
                new ToyModule.ToyLocalPush()
                {
                    localPushType = ToyModule.LocalPushType.ChallengeReward,
                    pushMsg = LocalizationDataRepository.TranslateText("Text/Push/ArenaReward"),
                    sendTime = postTime,
                }.Dispatch();
            }
        }

        //-----------------
        // Inner Class..
        //-----------------
        public class DuelEndMessage : MessageBase
        {
            public DuelType DuelType;                    // 실행된 듀얼의 타입
            public PlayerNo MyPlayerNo;                   // 승패 여부와는 별개로 실행된 듀얼 중 나는 플레이어1 이었는지 
            public PlayerNo OpponentPlayerNo;             // 마찬가지로 실행된 듀얼 중 상대방은 플레이어2 이었는지
            public string MyLeaderName;                 // 듀얼 진행 중 게임을 종료시킨 리더의 명칭
            public string OpponentLeaderName;           // 실행된 듀얼의 상대방인 리더의 명칭
            public string LastAttackerName;             // 듀얼의 마지막 턴에 공격을 한 캐릭터의 이름
            /// <summary>
            /// Supplies the names that PvpEnd and PveEnd show for both players, and is forwarded as
            /// DsParam to every result state. Ranking, lab arena and blitz results need it to be a
            /// PVPDuelSceneParameter.
            /// </summary>
            public DuelSceneParameter DuelSceneParameter;
            public bool IsWin;                          // 승패 여부
            public TimeSpan DuelTime;                   // 듀얼이 진행된 시간
            public bool AbleToGetLoseReward;
        }
    }
}
