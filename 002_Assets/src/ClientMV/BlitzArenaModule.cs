/*
 * Client-side access to the Blitz arena season. Each Read method wraps one BlitzArena RPC. The
 * Init methods and the ranking-info handler chain these reads by nesting callbacks, so each
 * request starts only after the previous one succeeds. Failures are logged, or for NOT_IN_SEASON
 * on ranking reads they open a dialogue that leads back to the main menu, and the chain stops
 * there. ReadSeasonInfo caches the last season in lastSeason and ReadSeasonRecord caches the
 * player's record in myRecord; the season checks read that cache, so they reflect the most recent
 * season reply.
 */
using System;
using System.Linq;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.UI.Rank;
using ClientMV.UI.RankingArena;
using EvtaRel;
using Melvezo;
using static Melvezo.ToyModule;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;

namespace ClientMV
{
    internal class BlitzArenaModule : Module
    {
        /// <summary>
        /// Season from the most recent season-info reply, null until one arrives; IsAvailableTime
        /// and the IsRunningSeason overloads read it.
        /// </summary>
        private PVPSeason lastSeason;
        /// <summary>
        /// Player's record from the last successful ReadSeasonRecord; it is handed to notSeason
        /// when no fresh record is read, so it may be stale or null.
        /// </summary>
        private SeasonRecordRow myRecord;
        /// <summary>
        /// Key of the user's season record that IsCompetitionArena looks up.
        /// </summary>
        private readonly string PVP_SEASON_KEY = "blitzPVP";
        
        [Handler]
        private void Handler(RankPVPUI.ShowRankingInfoUI msg)
        {
            // Only Blitz ranking requests are handled here.
            if (msg.IsBlitz == false)
                return;

            // Calls the one-argument overload, so no dialogue is shown; outside a running season
            // the info UI still opens, with no end time, an empty top list and the full reward
            // table.
            if (!IsRunningSeason(false))
            {
                // 시즌 종료
                var ui = new RankingArenaInfoUI.Show();
                ui.EndTime = null;
                ui.Top100RankList = new System.Collections.Generic.List<ArenaScrollData>();
                ui.RewardDataList = DB.BlitzArenaDataRepository.GetAllValues().Select(x => new RankingArenaRewardData(x, false)).ToList();
                ui.Dispatch();
                return;
            }
            
            ReadSeasonInfo(seasonResult =>
                {
                    ReadRanking(rankingResult =>
                    {
                        var ui = new RankingArenaInfoUI.Show();
                        // Prefers the last season's end time and falls back to the schedule's end
                        // time when the season has none.
                        ui.EndTime = seasonResult.lastSeason.endTime ?? seasonResult.schedule.endTime;
                        // Each top ranker is paired with its userCaches entry by userId.
                        ui.Top100RankList = rankingResult.topRankers.Select(x =>
                            ArenaScrollData.CreateBlitzScrollData(x, rankingResult.userCaches[x.userId])).ToList();
                        ui.RewardDataList = DB.BlitzArenaDataRepository.GetAllValues().Select(x => new RankingArenaRewardData(x, false)).ToList();
                        ui.Dispatch();
                    });
                }
            );
        }
        
        public class CurrentSeasonStatus
        {
            public bool Valid;
            
            public ScheduleRow Schedule;
            public PVPSeason LastSeason;
            
            public Timestamp StartTime;
            public Timestamp? EndTime;

            /// <summary>
            /// Valid is false when there is no last season or it has no start time, and both times
            /// are then Timestamp.MinValue.
            /// </summary>
            public CurrentSeasonStatus(BlitzArena_ReadSeasonInfo.Ret season)
            {
                Schedule = season.schedule;
                LastSeason = season.lastSeason;
                
                if (LastSeason == null || LastSeason.startTime == null)
                {
                    Valid = false;
                    StartTime = Timestamp.MinValue;
                    EndTime = Timestamp.MinValue;
                }
                else
                {
                    Valid = true;
                    StartTime = LastSeason.startTime.Value;
                    EndTime = LastSeason.endTime;
                }
            }
        }
        
        public class SeasonEndReward
        {
            public bool Available; // 보상 획득 유무
            public SeasonRecordRow Record;

            public int SeasonNumber;
            public string Tier;
            public int Rank;
            public int Score;

            public SeasonEndReward(BlitzArena_ReadRewardInfo.Ret rewardInfo)
            {
                Available = rewardInfo.available;
                Record = rewardInfo.record;
                Rank = rewardInfo.rank ?? 0;

                // Without a record, SeasonNumber, Tier and Score keep their defaults of 0, null
                // and 0.
                if (rewardInfo.record != null)
                {
                    // The season number is the last ':'-separated part of rankingName plus one, so
                    // a name ending in ':4' gives season 5.
                    SeasonNumber = rewardInfo.record.rankingName.Split(':').Last().ToInt() + 1;
                    Tier = rewardInfo.record.tier;
                    Score = rewardInfo.record.tierScore;
                }
            }
        }

        /// <summary>
        /// Does nothing unless the user's record counts as a competition arena; otherwise it reads
        /// season info, then reward info, and hands both to info, with reward null when the reward
        /// reply is null.
        /// </summary>
        public void InitBlitzArenaState(Action<CurrentSeasonStatus, SeasonEndReward> info)
        {
            if (IsCompetitionArena() == false)
                return;
            
            ReadSeasonInfo(seasonResult =>
            {
                ReadRewardInfo(rewardResult =>
                {
                    CurrentSeasonStatus currentSeason = new CurrentSeasonStatus(seasonResult);
                    SeasonEndReward reward = rewardResult == null ? null : new SeasonEndReward(rewardResult);
                    info(currentSeason, reward);
                });
            });
        }

        /// <summary>
        /// Runs only while a season is running, checked silently against the cached season; it
        /// reads the record, the season and the ranking in that order, then passes both replies and
        /// the record's tierScore.
        /// </summary>
        public void InitRankingArenaInfo(Action<BlitzArena_ReadSeasonInfo.Ret, BlitzArena_ReadRanking.Ret, int> info)
        {
            if (!IsRunningSeason(false))
                return;
            
            ReadSeasonRecord(recordResult =>
            ReadSeasonInfo(seasonResult =>
            ReadRanking(rankingResult =>
                    info(seasonResult, rankingResult, recordResult.tierScore))));
        }
        
        /// <summary>
        /// Refreshes the season, schedules the closing reminder, then either reports the record and
        /// ranking or falls back to notSeason with the cached record.
        /// </summary>
        public void InitBlitzArenaResult(Action<SeasonRecordRow, BlitzArena_ReadRanking.Ret> info, Action<SeasonRecordRow> notSeason)
        {
            ReadSeasonInfo(seasonResult =>
            {
                lastSeason = seasonResult.lastSeason;

                if(lastSeason != null && lastSeason.endTime.HasValue && lastSeason.endTime.HasValue)
                {
                    // The push is set one hour before season end in local time: an end of 12:00
                    // UTC on a UTC+9 device becomes 21:00, so the push is sent at 20:00.
                    var endTime = TimeZone.CurrentTimeZone.ToLocalTime(lastSeason.endTime.Value.ToDateTime(Timezone.UTC));
                    var localTime = endTime.AddHours(-1);
                    var message = new ToyLocalPush {localPushType = LocalPushType.BlitzArenaClose, pushMsg = DB.LocalizationDataRepository.TranslateText("Text/Push/BlitzArenaEnd"), sendTime = localTime};
                    message.Dispatch();
                    Debug.LogFormat("set push - lab blitz arena season endtime alarm : {0}", localTime);
                }

                // 세션 종료시 보상 정보 조회.
                if (IsAvailableTime())
                {
                    // lastSeason was just refreshed by ReadSeasonInfo, so the time check above
                    // uses this reply; a NOT_IN_SEASON failure on the record read also ends in
                    // notSeason.
                    ReadSeasonRecord(recordResult =>
                        ReadRanking(rankingResult => info(recordResult, rankingResult)),
                        () => notSeason(myRecord)
                    );
                }
                else
                {
                    // Outside the season window, notSeason gets whatever an earlier record read
                    // left in myRecord, possibly null.
                    notSeason(myRecord);
                }
            });
        }

        /// <summary>
        /// On failure only an error is logged and success is never called, so callbacks chained
        /// behind it do not run.
        /// </summary>
        public void ReadSeasonInfo(Action<BlitzArena_ReadSeasonInfo.Ret> success)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReadSeasonInfoAsync(result =>
            {
                // Cached before success runs, so checks made inside the callback see this season.
                lastSeason = result.lastSeason;
                success(result);
            },
            result => { Trace.Error("ReadSeasonInfoAsync is Failed: " + result.msg);}
            );
        }

        public void ReadSeasonRecord(Action<SeasonRecordRow> success, Action fail = null)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReadSeasonRecordAsync(result => 
                {
                    myRecord = result.record;
                    success(result.record);
                }, 
                result => 
                {
                    // NOT_IN_SEASON calls fail when one is given, and any other error is only
                    // logged; in both cases success is skipped.
                    if (result.msg == "NOT_IN_SEASON")
                    {
                        if (fail != null)
                            fail(); 
                    }
                    else
                    {
                        Trace.Error("ReadSeasonRecordAsync is Failed: " + result.msg);
                    }
                }
            );
        }

        public void ReadRanking(Action<BlitzArena_ReadRanking.Ret> success)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReadRankingAsync(result => success(result),
                result =>
                {
                    // Season over: a dialogue tells the player, and confirming switches to the
                    // main menu unless that is already the state.
                    if (result.msg == "NOT_IN_SEASON")
                    {
                        var message = new ModalModule.OpenDialogueMessage();
                        message.Description = DB.LocalizationDataRepository.TranslateText("Text/BlitzArena/SeasonOverGotoMainMenu");
                        message.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                        message.OnConfirmAction = () =>
                        {
                            var msm = GameSystem.FindModule<MVStateModule>();
                            if (msm.CurrentState != MVStateModule.State.MainMenu)
                                new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                        };
                        message.Dispatch();
                    }
                    else
                    {
                        Trace.Error("ReadRankingAsync is Failed: " + result.msg);
                    }
                }
            );
        }

        /// <summary>
        /// Same failure handling as ReadRanking; from is passed straight to the RPC.
        /// </summary>
        public void ReadTopRanking(int from, Action<BlitzArena_ReadTopRanking.Ret> success)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReadTopRankingAsync(from, result => success(result),
                result =>
                {
                    if (result.msg == "NOT_IN_SEASON")
                    {
                        var message = new ModalModule.OpenDialogueMessage();
                        message.Description = DB.LocalizationDataRepository.TranslateText("Text/BlitzArena/SeasonOverGotoMainMenu");
                        message.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                        message.OnConfirmAction = () =>
                        {
                            var msm = GameSystem.FindModule<MVStateModule>();
                            if (msm.CurrentState != MVStateModule.State.MainMenu)
                                new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                        };
                        message.Dispatch();
                    }
                    else
                    {
                        Trace.Error("ReadTopRankingAsync is Failed: " + result.msg);
                    }
                }
            );
        }
        
        /// <summary>
        /// Failures are logged and success is not called.
        /// </summary>
        public void ReadRewardInfo(Action<BlitzArena_ReadRewardInfo.Ret> success)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReadRewardInfoAsync(result => success(result),
                                                    result => Trace.Error("ReadRewardInfoAsync is Failed: " + result.msg));
        }
        
        /// <summary>
        /// success receives no reply data; a failure is only logged.
        /// </summary>
        public void ReceiveReward(Action success)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.BlitzArena.ReceiveRewardAsync(result => success(),
                                                    result => Trace.Error("ReceiveRewardAsync is Failed: " + result.msg));
        }

        /// <summary>
        /// This overload shows the season-over dialogue when the season is not running.
        /// </summary>
        public bool IsRunningSeason()
        {
            return IsRunningSeason(true);
        }

        public bool IsRunningSeason(bool showMessage)
        {
            // Running means inside the cached season's time window and in the Running phase.
            var isAvailable = IsAvailableTime() && lastSeason.phase == SeasonPhase.Running;
            if (!isAvailable)
            {
                if (showMessage)
                {
                    var message = new ModalModule.OpenDialogueMessage();
                    message.Description = DB.LocalizationDataRepository.TranslateText("Text/BlitzArena/SeasonOverGotoMainMenu");
                    message.ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    message.OnConfirmAction = () =>
                    {
                        var msm = GameSystem.FindModule<MVStateModule>();
                        if (msm.CurrentState != MVStateModule.State.MainMenu)
                            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                    };
                    message.Dispatch();
                }
            }

            return isAvailable;
        }
        
        public bool IsCompetitionArena()
        {
            var dataModule = GameSystem.FindModule<ServerDataModule>();
            // The tier repository decides from the user's Blitz season record whether this counts
            // as a competition arena.
            var record = dataModule.User.SeasonRecord.ReadByKey(PVP_SEASON_KEY);
            return DB.BlitzPVPTierDataRepository.IsCompetitionArena(record);
        }

        /// <summary>
        /// A missing bound falls back to now, and the strict comparisons then fail, so a season
        /// lacking either time is never available. With start 10:00, end 12:00 and now 11:00 it
        /// returns true; at exactly 12:00 it returns false.
        /// </summary>
        private bool IsAvailableTime()
        {
            var now = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
            var startTime = now;
            var endTime = now;
            if (lastSeason != null && lastSeason.startTime!= null)
                startTime = lastSeason.startTime.Value;
            if (lastSeason != null && lastSeason.endTime != null)
                endTime = lastSeason.endTime.Value;
            return startTime < now && now < endTime;
        }

        /// <summary> includeClosingTime: 마감 중(Finishing)인 시즌도 진행 중으로 칩니다 </summary>
        public bool IsRunningSeason(bool includeClosingTime, bool showMessage = false)
        {
            // A Finishing season counts as running with no time check and no dialogue; otherwise
            // the one-argument overload decides.
            if (includeClosingTime && lastSeason != null && lastSeason.phase == SeasonPhase.Finishing)
                return true;
            return IsRunningSeason(showMessage);
        }
    }
}
