/*
 * Runs the client side of the Blitz Challenge mode. It fetches season, reward and ranking data
 * over RPC, keeps the latest results in public properties, allows a duel to start only inside the
 * season's time window, and builds the post-duel result screen. After login,
 * InitBlitzChallengeState reads season info first, then reward info and, if the current UTC time
 * falls inside the season, the ranking. ReadMyInfo, IsRunningSeason and OnDuelSceneEnd read
 * LastSeason, so ReadSeasonInfo must have succeeded before they run. The read and reward calls
 * only log a failure and then skip their success callback.
 */
using System.Collections.Generic;
using ClientMV.DuelScene;
using ClientMV.UI;
using ClientMV.UI.DuelResult;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using static Melvezo.ToyModule;
using SELRINOR.Network;
using UnityEngine;
using DrasaBex;
using System.Text;
using System;
using System.Linq;
using static ClientMV.UI.PVP.ResultView;
using static ClientMV.Data.DB;

namespace ClientMV
{
    public partial class BlitzChallengeModule
    {
        /// <summary>
        /// Set only by ReadSeasonInfo, together with LastSeason.
        /// </summary>
        public ScheduleRow SeasonSchedule { get; private set; }
        /// <summary>
        /// Null until ReadSeasonInfo succeeds. IsAvailableTime treats a null season as outside the
        /// window.
        /// </summary>
        public PVPSeason LastSeason { get; private set; }

        /// <summary>
        /// Cached by ReadMyInfo only when the latest record belongs to LastSeason. OnDuelSceneEnd
        /// falls back to it when no ranking values are cached yet.
        /// </summary>
        public BlitzChallengeSeasonRecordRow MySeasonRecord { get; private set; }
        /// <summary>
        /// MyTier, MyRank, MyScore and TotalUserCount are set by ReadRanking. MyRank and MyScore
        /// become 0 rather than null when the server sends no personal info, but MyTier can stay
        /// null.
        /// </summary>
        public string MyTier { get; private set; }
        public int? MyRank { get; private set; }
        public int? MyScore { get; private set; }
        public int? TotalUserCount { get; private set; }

        /// <summary>
        /// Top, Near, Friends and UserCaches are replaced by reference on each successful
        /// ReadRanking. BlitzChallengeSceneModule reads them to fill its ranker lists.
        /// </summary>
        public List<BlitzChallengeUserInfo> Top = new List<BlitzChallengeUserInfo>();
        public List<BlitzChallengeUserInfo> Near = new List<BlitzChallengeUserInfo>();
        public List<BlitzChallengeUserInfo> Friends = new List<BlitzChallengeUserInfo>();
        public Dictionary<long, UserCacheItem> UserCaches = new Dictionary<long, UserCacheItem>();

        [Injection] ServerDataModule serverDataModule = null;

        [Handler]
        void OnHandle(LoginModule.LoginSuccessMessage msg)
        {
            // The callback is empty, so on login this only fills the cached season, reward and
            // ranking properties.
            InitBlitzChallengeState((seasonStatus, endReward) =>
            {
            });
        }

        /// <summary>
        /// Blitz Challenge Duel Start
        /// </summary>
        [Handler]
        void OnHandle(StartDuelCall msg)
        {
            // Ignores repeated start requests while an earlier one is still waiting for the
            // server.
            if(IsLockedToStartDuel()) { return; }
            if(!IsAvailableTime())
            {
                OpenEndOfSeasonPopup();
                return;
            }

            // Both the success and the failure callback clear this lock, so it stays set only
            // while the request is in flight.
            LockStartDuel();
            PlayWaitingIndicator();
            GameSystem.FindModule<RPCModule>().BlitzChallenge.StartDuelAsync(0, (successResult) =>
            {
                HideWaitingIndicator();
                // ReadMyInfo returns null when the newest stored record is for another season, and
                // that null is passed on to the duel.
                DuelFactory.CreateBlitzChallengeDuel(successResult.opponent, ReadMyInfo(), successResult.serializedDuel);

                UnlockStartDuel();
            },
            (failureResult) =>
            {
                HideWaitingIndicator();
                // Any server failure is shown to the player as the end-of-season notice.
                OpenEndOfSeasonPopup();
                Trace.Error("BlitzChallenge Duel Start is Failed:" + failureResult.msg);
                
                UnlockStartDuel();
            });
        }

        /// <summary>
        /// Answers the Playable query with whether the season window is open. When it is closed,
        /// the player sees the end-of-season popup if ShowMessage is set; otherwise the game
        /// switches straight to the Laboratory state.
        /// </summary>
        [Handler]
        bool OnQuery(Playable msg)
        {
            var isValid = IsAvailableTime();
            if(!isValid)
            {
                Action gotoLab = () => { new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch(); };
                if(msg.ShowMessage)
                {
                    OpenEndOfSeasonPopup();
                    return isValid;
                }
                else
                {
                    gotoLab();    
                }
            }

            return isValid;
        }

        /// <summary>
        /// Reads the season first so that LastSeason is set before IsAvailableTime is checked. The
        /// reward read and the ranking read then start side by side. The callback receives a null
        /// SeasonEndReward when the server returns no record.
        /// </summary>
        public void InitBlitzChallengeState(Action<CurrentSeasonStatus, SeasonEndReward> info)
        {
            ReadSeasonInfo((season, schedule) =>
            {
                ReadRewardInfo((isAvailable, rank, record) =>
                {
                    var seasonStatus = new CurrentSeasonStatus(season);
                    var endReward = record != null ? new SeasonEndReward(isAvailable, rank, record) : null;
                    info(seasonStatus, endReward);
                });

                if (IsAvailableTime())
                {
                    ReadRanking(season.seasonKey, (_,__,___,____) =>
                    {
                    });
                }
            });
        }
        
        /// <summary>
        /// A plain flag, set and cleared only around the StartDuelCall request.
        /// </summary>
        public bool IsLockedToStartDuel() { return isPreparingStartDuel; }
        public void LockStartDuel() { isPreparingStartDuel = true; }
        public void UnlockStartDuel() { isPreparingStartDuel = false; }

        /// <summary>
        /// Snapshot of a season's times. If there is no season or no start time, it is marked
        /// invalid and both times are Timestamp.MinValue. A valid season can still have a null
        /// EndTime.
        /// </summary>
        public class CurrentSeasonStatus
        {
            public bool Valid;
            public Timestamp StartTime;
            public Timestamp? EndTime;

            public CurrentSeasonStatus(PVPSeason lastSeason)
            {
                if(lastSeason == null || !lastSeason.startTime.HasValue)
                {
                    this.Valid = false;
                    StartTime = Timestamp.MinValue;
                    EndTime = Timestamp.MinValue;
                }
                else
                {
                    this.Valid = true;
                    StartTime = lastSeason.startTime.Value;
                    EndTime   = lastSeason.endTime;
                }
            }
        }
        
        /// <summary>
        /// The confirm action switches to returnTo only if the game is not already in that state.
        /// </summary>
        public bool IsRunningSeason(bool showMessage, MVStateModule.State returnTo = MVStateModule.State.MainMenu)
        {
            return IsRunningSeason(showMessage,
                () =>
                {
                    var curState = GameSystem.FindModule<MVStateModule>().CurrentState;
                    if (curState != returnTo) 
                        new MVStateModule.SwitchToState(returnTo).Dispatch();
                });
        }

        public bool IsRunningSeason(bool showMessage, Action onErrorConfirmAction)
        {
            // The && stops early, so LastSeason.phase is read only after IsAvailableTime returned
            // true, which needs a non-null LastSeason. For example, a null season gives false here
            // without throwing.
            var isValid = IsAvailableTime() && LastSeason.phase == SeasonPhase.Running;
            if(isValid == false)
            {
                if(showMessage)
                {
                    // The message joins the mode name and a quit text, separated by one space.
                    var description = new StringBuilder();
                    description.Append(LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/BlitzChallenge"));
                    description.Append(" ");
                    description.Append(LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Quit"));
                    new ModalModule.OpenDialogueMessage()
                    {
                        Description = description.ToString(),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"), 
                        OnConfirmAction = onErrorConfirmAction
                    }.Dispatch();
                }
            }

            return isValid;
        }

        /// <summary>
        /// A missing start or end time falls back to now, and the strict comparisons then give
        /// false, so a season without both times is never available. Example: start 10:00, end
        /// 18:00 → true at 12:00, false at exactly 10:00 or 18:00.
        /// </summary>
        public bool IsAvailableTime()
        {
            var today = Timestamp.FromDateTime(System.DateTime.UtcNow, Timezone.UTC);
            var startDate = today;
            var endTime   = today;
            if (LastSeason != null && LastSeason.startTime.HasValue)
                startDate = LastSeason.startTime.Value;
            if (LastSeason != null && LastSeason.endTime.HasValue)
                endTime = LastSeason.endTime.Value;
            var isValid = startDate < today && today < endTime;
            return isValid;
        }

        /// <summary>
        /// Confirming the notice returns the player to the main menu.
        /// </summary>
        void OpenEndOfSeasonPopup()
        {
            new ModalModule.OpenDialogueMessage()
            {
                Description = LocalizationDataRepository.TranslateText("Text/BlitzChallenge/End/Notice"),
                ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                OnConfirmAction = () => { new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch(); }
            }.Dispatch();
        }

        /// <summary>
        /// Blocks input while a server request is pending; HideWaitingIndicator removes it.
        /// </summary>
        void PlayWaitingIndicator()
        {
            new WaitingIndicatorModule.Show
            {
                Delay      = 0.1f,
                InputBlock = true
            }.Dispatch();
        }

        void HideWaitingIndicator()
        {
            new WaitingIndicatorModule.Hide().Dispatch();
        }
        
        public BlitzChallengeSeasonRecordRow ReadMyInfo()
        {
            // Picks the stored record with the highest RowId and accepts it only if its
            // rankingName matches the current season key. If any record exists, LastSeason must be
            // non-null here.
            var record = serverDataModule.User.BlitzChallengeSeasonRecord.ReadAll().OrderBy(x => x.RowId).LastOrDefault();
            if (record != null && record.rankingName == LastSeason.seasonKey)
            {
                var rankingName = record.rankingName;
                // Re-reads by key and caches the result. When the method returns null,
                // MySeasonRecord keeps its previous value.
                var myRecord = serverDataModule.User.BlitzChallengeSeasonRecord.ReadByKey(rankingName);
                MySeasonRecord = myRecord;
                return myRecord;
            }

            return null;
        }

        public void ReadSeasonInfo(Action<PVPSeason, ScheduleRow> onSuccess)
        {
            GameSystem.FindModule<RPCModule>().BlitzChallenge.ReadSeasonInfoAsync(
                successResult =>
                {
                    // The cache is updated before onSuccess runs, so callbacks can already rely on
                    // IsAvailableTime and LastSeason.
                    LastSeason = successResult.lastSeason;
                    SeasonSchedule = successResult.schedule;
                    
                    onSuccess(successResult.lastSeason, successResult.schedule);
                },
                failureResult =>
                {
                    Trace.Error("BlitzChallenge ReadSeasonInfo is Failed:" + failureResult.msg);
                });
        }

        /// <summary>
        /// Passes the server's availability flag, rank and record to onSuccess unchanged.
        /// </summary>
        public void ReadRewardInfo(Action<bool, int?, BlitzChallengeSeasonRecordRow> onSuccess)
        {
            GameSystem.FindModule<RPCModule>().BlitzChallenge.ReadRewardInfoAsync(
                successResult => { onSuccess(successResult.available, successResult.rank, successResult.record); },
                failureResult => { Trace.Error("BlitzChallenge ReadRewardInfoAsync is Failed:" + failureResult.msg); });
        }

        /// <summary>
        /// onSuccess takes no server data; a failure is only logged.
        /// </summary>
        public void ReceiveReward(Action onSuccess)
        {
            GameSystem.FindModule<RPCModule>().BlitzChallenge.ReceiveRewardAsync(
                successResult => { onSuccess(); },
                failureResult => { Trace.Error("BlitzChallenge ReceiveRewardAsync is Failed:" + failureResult.msg); });
        }

        /// <summary>
        /// Every successful read overwrites all cached ranking properties before success runs. Both
        /// callers in this document pass a null seasonKey.
        /// </summary>
        public void ReadRanking(string seasonKey, Action<int?, List<BlitzChallengeUserInfo>, List<BlitzChallengeUserInfo>, List<BlitzChallengeUserInfo>> success)
        {
            GameSystem.FindModule<RPCModule>().BlitzChallenge.ReadRankingAsync(seasonKey,
                successResult =>
                {
                    MyTier = successResult.myInfo?.tier;
                    MyRank = successResult.myInfo?.rank ?? 0;
                    MyScore = successResult.myInfo?.score ?? 0;
                    TotalUserCount = successResult.totalCount;
                    Top = successResult.topRankers;
                    Near = successResult.nearbyRankers;
                    Friends = successResult.friends;
                    UserCaches = successResult.userCaches;

                    success(MyRank, Top, Near, Friends);
                },
                failureResult =>
                {
                    Trace.Error("BlitzChallenge Challenge ReadRanking is Failed:" + failureResult.msg);
                });
        }
        
        /// <summary>
        /// Counts today's wins from daily storage. Storage dated for another day under the
        /// BorderBlitzChallengePenalty day border, or no storage at all, gives 0.
        /// </summary>
        public int GetWinCount()
        {
            int winCount = 0;
            var storage = serverDataModule.User.BlitzChallengeDailyStorage.TryRead();
            if (storage != null)
            {
                var currentDate = EpochDate<EpochDateBorder.BorderBlitzChallengePenalty>.FromTimestamp(Timestamp.FromDateTime(System.DateTime.UtcNow, Timezone.UTC));
                if (storage.date == currentDate)
                {
                    winCount = storage.winCount;
                }
            }

            return winCount;
        }

        /// <summary>
        /// Captures the pre-duel score and tier from the cached ranking values, or from
        /// MySeasonRecord when those are null. It then refreshes the ranking and the record and
        /// switches to the duel result state with the computed tier progress.
        /// </summary>
        public void OnDuelSceneEnd(DuelSceneEndModule.DuelEndMessage duelEndMsg, DuelRewardResult rewardResult, ShowResultView pvpData)
        {
            // If MyScore or MyTier is null, MySeasonRecord must already be set, or this line
            // throws.
            var preScore = MyScore ?? MySeasonRecord.tierScore;
            var preTier = MyTier ?? MySeasonRecord.tier;
            var preTierData = BlitzChallengeDataRepository.GetTierData(preTier);
            var preTierIndex = preTierData.Index;
            
            ReadRanking(null, (my_, top_, near_, friends_) =>
            {
                var myInfo = ReadMyInfo();

                // myInfo must be non-null here, which needs the newest record to belong to
                // LastSeason.
                var tier = MyTier ?? myInfo.tier;
                var tierData = BlitzChallengeDataRepository.GetTierData(tier);
                
                // On the first match the pre-duel score is worked back from the new score. After a
                // win it subtracts the WinScore of the old tier if the player moved up, otherwise
                // of the current tier. Example: tierScore 120 and WinScore 20 → preScore 100, so
                // ScoreVariation is 20.
                if (myInfo.win + myInfo.lose + myInfo.concede == 1)  // 블리츠 첫 매치
                {
                    // Local pushes are scheduled only once, on the player's first match.
                    CreateToyPush();

                    if (duelEndMsg.IsWin)
                    {
                        var name = tierData.Index > preTierIndex ? preTier : myInfo.tier;
                        var winScore = BlitzChallengeDataRepository.GetTierData(name).WinScore;
                                
                        preScore = myInfo.tierScore - winScore;
                    }
                    else
                    {
                        var name = tierData.Index < preTierIndex ? preTier : myInfo.tier;
                        var loseScore = BlitzChallengeDataRepository.GetTierData(name).LoseScore;
                                
                        preScore = myInfo.tierScore - loseScore; 
                    }
                }

                var todaysWin = GetWinCount();
                // Win percentage over wins, losses and concedes. Example: 3 wins in 4 games → 75.
                var winRate = myInfo.win * 100 / (float)(myInfo.win + myInfo.lose + myInfo.concede);
                // Exp is the score above the tier minimum, and ExpMax counts the tier range
                // inclusively. Example: range 100..199 with score 150 → Exp 50, ExpMax 100.
                var blitzResult = new DuelResultUI.BlitzChallengeResultData
                {
                    Rank = MyRank ?? 0,
                    TierIcon = tierData.Icon,
                    TierIndex = tierData.Index, 
                    PreTierIndex = preTierIndex,
                    Exp = myInfo.tierScore - tierData.ScoreMinRange,
                    ExpMax = tierData.ScoreMaxRange + 1 - tierData.ScoreMinRange,
                    Score = myInfo.tierScore,
                    ScoreVariation = myInfo.tierScore - preScore,
                    Win = myInfo.win,
                    TodaysWin = todaysWin,
                    Lose = myInfo.lose,
                    WinningRate = winRate
                };
                // Hands all duel and Blitz data to the result state; StageData is null for this
                // mode.
                new MVStateModule.SwitchToDuelResult
                {
                    PvpData = pvpData,
                    StageData = null,
                    IsWin = duelEndMsg.IsWin, 
                    DsParam = duelEndMsg.DuelSceneParameter,
                    RewardResult = rewardResult,
                    OpponentName = duelEndMsg.OpponentName,
                    OpponentLevel = duelEndMsg.OpponentLevel,
                    OpponentDeckInfo = duelEndMsg.OpponentDeckInfo,
                    BlitzChallengeResultData = blitzResult,
                    LastAttackerName = duelEndMsg.LastAttackerName,
                    MyLeaderName = duelEndMsg.MyLeaderName
                }.Dispatch();
            });
            
        }

        /// <summary>
        /// Schedules two local notifications around the season end. Nothing is scheduled when there
        /// is no season or no end time.
        /// </summary>
        void CreateToyPush()
        {
            var season = LastSeason;
            if (season != null && season.endTime.HasValue)
            {
                // The end time is stored in UTC and converted to device local time before
                // scheduling.
                var localEndTime = TimeZone.CurrentTimeZone.ToLocalTime(season.endTime.Value.ToDateTime(Timezone.UTC));

                //announce 1 hour before season closes
                var notificationTimeEnd = localEndTime.AddHours(-1);
                new ToyLocalPush
                {
                    localPushType = LocalPushType.BlitzChallengeClose,
                    pushMsg       = LocalizationDataRepository.TranslateText("Text/Push/BlitzChallengeEnd"),
                    sendTime      = notificationTimeEnd
                }.Dispatch();
                
                //announce 1 hour after season closes ( == 1 hour before new season starts)
                var notificationTimeReceive = localEndTime.AddHours(1);
                new ToyLocalPush
                {
                    localPushType = LocalPushType.BlitzChallengeReward,
                    pushMsg       = LocalizationDataRepository.TranslateText("Text/Push/BlitzChallengeReward"),
                    sendTime      = notificationTimeReceive
                }.Dispatch();
            }
        }
    }

    public partial class BlitzChallengeModule : Module
    {
        /// <summary>
        /// Message that triggers the duel start flow in OnHandle(StartDuelCall).
        /// </summary>
        public class StartDuelCall : MessageBase
        {}

        /// <summary>
        /// ShowMessage picks between showing the popup and switching directly to the Laboratory
        /// when the season is closed.
        /// </summary>
        public class Playable : QueryBase
        {
            public bool ShowMessage { get; set; }
        }

        /// <summary>
        /// End-of-season summary. Rank becomes 0 when the server gives none. The record fields keep
        /// their defaults when the record is null.
        /// </summary>
        public class SeasonEndReward
        {
            public bool Available;
            public int SeasonNumber;
            public string Tier;
            public int Rank;
            public int Score;
            public int Win;
            public int Lose;
            public int Concede;
            
            public SeasonEndReward(bool available, int? rank, BlitzChallengeSeasonRecordRow record)
            {
                Available = available;
                Rank = rank ?? 0;
                if (record != null)
                {
                    // The season number is parsed from the text after the last ':' in rankingName
                    // and shown one higher. Example: a key ending ":3" gives SeasonNumber 4.
                    var seasonNumber = record.rankingName.Split(':').Last().ToInt();
                    SeasonNumber = seasonNumber + 1;
                    Tier = record.tier;
                    Score = record.tierScore;
                    Win = record.win;
                    Lose = record.lose;
                    Concede = record.concede;
                }
            }
        }

        /// <summary>
        /// Start-duel lock flag read by IsLockedToStartDuel.
        /// </summary>
        bool isPreparingStartDuel = false;
    }
}
