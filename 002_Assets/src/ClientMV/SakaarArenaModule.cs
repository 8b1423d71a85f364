/*
 * Client side of the Sakaar arena mode: it wraps the arena RPC calls and chains them into the
 * reads that each screen needs. Each Read method sends one request and hands the result to its
 * callback. On error it either logs, or, for a not-in-season error, offers a dialogue that leads
 * to the laboratory. The last season and the player's record are cached by ReadSeasonInfo and
 * ReadSeasonRecord. IsRunningSeason and IsAvailableTime judge the season only from that cache, so
 * a season read must have completed first. The Init methods nest reads so that each final callback
 * runs only after every request in its chain has succeeded.
 */
using System;
using System.Linq;
using UnityEngine;
using Melvezo;
using ClientMV.Data;
using static ClientMV.Data.DB;
using DrasaBex;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using SELRINOR.Network;
using EvtaRel;
using ClientMV.UI;

namespace ClientMV
{
    class SakaarArenaModule : Module
    {
        /// <summary>
        /// Set by every successful season read; null until the first one completes.
        /// </summary>
        PVPSeason lastSeason = null;
        /// <summary>
        /// Set by every successful record read and passed to notSeason callbacks, so it is null if
        /// no record has been read yet.
        /// </summary>
        SeasonRecordRow myRecord = null;

        /// <summary>
        /// Looked up again on each access rather than stored.
        /// </summary>
        ClientMV.Protocol.SilvervineRPC.SakaarArenaHandler rpcArena
        {
            get
            {
                return GameSystem.FindModule<SELRINOR.Network.RPCModule>().SakaarArena;
            }
        }

        /// <summary>
        /// Snapshot of the last season's time window; it is marked invalid when the server reports
        /// no season or no start time.
        /// </summary>
        public class CurrentSeasonStatus
        {
            public bool Valid = false;
            public Timestamp StartTime;
            public Timestamp? EndTime;

            public CurrentSeasonStatus(SakaarArena_ReadSeasonInfo.Ret season)
            {
                var current = season.lastSeason;
                if (current == null || current.startTime.HasValue == false)
                {
                    Valid = false;
                    // Both times get MinValue, so an invalid status never carries a null end time.
                    StartTime = Timestamp.MinValue;
                    EndTime = Timestamp.MinValue;
                }
                else
                {
                    Valid = true;
                    StartTime = current.startTime.Value;
                    EndTime = current.endTime;
                }
            }
        }

        /// <summary>
        /// Summary of the player's end-of-season reward. Rank becomes 0 when absent, and the season
        /// number, tier and score keep their defaults when no record is attached.
        /// </summary>
        public class SeasonEndReward
        {
            public bool Available;
            public int SeasonNumber;
            public string Tier;
            public int Rank;
            public int Score;

            public SeasonEndReward(SakaarArena_ReadRewardInfo.Ret rewardInfo)
            {
                Available = rewardInfo.available;
                Rank = rewardInfo.rank.GetValueOrDefault();
                if (rewardInfo.record != null)
                {
                    // The season number is the last colon-separated part of the ranking name plus
                    // one; a name ending in ":3" gives season 4.
                    SeasonNumber = rewardInfo.record.rankingName.Split(':').Last().ToInt() + 1;
                    Tier = rewardInfo.record.tier;
                    Score = rewardInfo.record.tierScore;
                }
            }
        }

        /// <summary>
        /// Reads season info and then reward info, and calls back once with both. If either read
        /// fails, the error is only logged and the callback never runs.
        /// </summary>
        public void InitSakaarState(Action<CurrentSeasonStatus, SeasonEndReward> info)
        {
            ReadSeasonInfo((seasonResult) =>
            {
                ReadRewardInfo((rewardResult) =>
                {
                    var current = new CurrentSeasonStatus(seasonResult);
                    // A null reward result yields a null reward rather than an empty one.
                    var reward = rewardResult != null ? new SeasonEndReward(rewardResult) : null;

                    info(current, reward);
                });
            });
        }

        /// <summary>
        /// Works only while the cached season is running: it reads the player's record, then season
        /// info, then the ranking, and passes both results plus the record's tier score. Otherwise
        /// nothing is called back. The same holds when the record read reports not-in-season,
        /// because no fail action is given.
        /// </summary>
        public void InitSakaarArenaInfo(Action<SakaarArena_ReadSeasonInfo.Ret, SakaarArena_ReadRanking.Ret, int> info)
        {
            // Uses the cached season, so a season read must already have finished.
            if(IsRunningSeason(false))
            {
                ReadSeasonRecord((recordResult) =>
                {
                    ReadSeasonInfo((seasonResult) =>
                    {
                        ReadRanking((rankingResult) =>
                        {
                            info(seasonResult, rankingResult, recordResult.tierScore);
                        });
                    });
                }, null);
            }
        }

        /// <summary>
        /// Refreshes season info and schedules the season-end notification. It then either reads
        /// the record and ranking for info, or calls notSeason with the cached record. The
        /// notSeason path runs when the time is outside the season window or when the server says
        /// the player is not in season.
        /// </summary>
        public void InitSakaarArenaResult(Action<SeasonRecordRow, SakaarArena_ReadRanking.Ret> info, Action<SeasonRecordRow> notSeason)
        {
            ReadSeasonInfo((seasonResult) =>
            {
                lastSeason = seasonResult.lastSeason;
                // A local push is scheduled only when the last season has a known end time.
                if(lastSeason != null && lastSeason.endTime != null && lastSeason.endTime.HasValue)
                {
                    var localTime = TimeZone.CurrentTimeZone.ToLocalTime(lastSeason.endTime.Value.ToDateTime(Timezone.UTC));
                    // Example: a season ending at 21:00 local time schedules the push for 20:00,
                    // one hour before the end.
                    var dt24 = localTime.AddHours(-1f);

                    new Melvezo.ToyModule.ToyLocalPush
                    {
                        localPushType = Melvezo.ToyModule.LocalPushType.SakaarArenaClose,
                        pushMsg = LocalizationDataRepository.TranslateText("Text/Push/SakaarArenaEnd"),
                        sendTime = dt24
                    }.Dispatch();
                    Debug.LogFormat("set push - Sakaar arena season endtime alarm : {0}", dt24);
                }

                // IsAvailableTime checks the lastSeason that this read has just stored.
                if (IsAvailableTime())
                {
                    ReadSeasonRecord((recordResult) =>
                    {
                        ReadRanking((rankingResult) =>
                        {
                            info(recordResult, rankingResult);
                        });
                    }, () =>
                    {
                        notSeason(myRecord);
                    });
                }
                else
                {
                    notSeason(myRecord);
                }
            });
        }

        public void ReadSeasonInfo(Action<SakaarArena_ReadSeasonInfo.Ret> success)
        {
            rpcArena.ReadSeasonInfoAsync(delegate (SakaarArena_ReadSeasonInfo.Ret result)
            {
                // The season is cached before the callback runs, so checks made inside the
                // callback see the new value.
                lastSeason = result.lastSeason;
                success(result);
            }, delegate (LogicError result)
            {
                Trace.Error("ReadSeasonInfoAsync is Failed: " + result.msg);
            });
        }

        public void ReadSeasonRecord(Action<SeasonRecordRow> success, Action fail = null)
        {
            rpcArena.ReadSeasonRecordAsync(delegate (SakaarArena_ReadSeasonRecord.Ret result)
            {
                myRecord = result.record;
                success(result.record);
            }, delegate (LogicError result)
            {
                // Not-in-season is an expected outcome and goes to the optional fail action; any
                // other error is only logged. In neither case is success called.
                if (result.msg == "NOT_IN_SEASON")
                {
                    if (fail != null)
                        fail();
                }
                else
                {
                    Trace.Error("ReadSeasonRecordAsync is Failed: " + result.msg);
                }
            });
        }

        public void ReadRanking(Action<SakaarArena_ReadRanking.Ret> success)
        {
            rpcArena.ReadRankingAsync(delegate (SakaarArena_ReadRanking.Ret result)
            {
                success(result);
            }, delegate (LogicError error)
            {
                // Confirming the dialogue switches to the laboratory unless the game is already
                // there.
                if (error.msg == "NOT_IN_SEASON")
                {
                    new ModalModule.OpenDialogueMessage()
                    {
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = delegate()
                        {
                            if (GameSystem.FindModule<MVStateModule>().CurrentState != MVStateModule.State.Laboratory)
                            {
                                new MVStateModule.SwitchToLaboratory().Dispatch();
                            }
                        }
                    }.Dispatch();
                }
                else
                {
                    Trace.Error("ReadRankingAsync is Failed: " + error.msg);
                }
            });
        }

        /// <summary>
        /// Passes from to the server unchanged and hands the reply to success.
        /// </summary>
        public void ReadTopRanking(int from, Action<SakaarArena_ReadTopRanking.Ret> success)
        {
            rpcArena.ReadTopRankingAsync(from, delegate (SakaarArena_ReadTopRanking.Ret result)
            {
                success(result);
            }, delegate (LogicError error)
            {
                // Same not-in-season handling as ReadRanking, plus a description saying the season
                // is over.
                if (error.msg == "NOT_IN_SEASON")
                {
                    new ModalModule.OpenDialogueMessage()
                    {
                        Description = LocalizationDataRepository.TranslateText("Text/SakaarArena/SeasonOverGotoMainMenu"),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = delegate()
                        {
                            if (GameSystem.FindModule<MVStateModule>().CurrentState != MVStateModule.State.Laboratory)
                            {
                                new MVStateModule.SwitchToLaboratory().Dispatch();
                            }
                        }
                    }.Dispatch();
                }
                else
                {
                    Trace.Error("ReadTopRankingAsync is Failed: " + error.msg);
                }
            });
        }

        public void ReadRewardInfo(Action<SakaarArena_ReadRewardInfo.Ret> success)
        {
            rpcArena.ReadRewardInfoAsync(delegate (SakaarArena_ReadRewardInfo.Ret result)
            {
                success(result);
            }, delegate (LogicError error)
            {
                Trace.Error("ReadRewardInfoAsync is Failed: " + error.msg);
            });
        }

        /// <summary>
        /// success takes no arguments, so the server's return value is discarded.
        /// </summary>
        public void ReceiveReward(Action success)
        {
            rpcArena.ReceiveRewardAsync(delegate (SakaarArena_ReceiveReward.Ret result)
            {
                success();
            }, delegate (LogicError error)
            {
                Trace.Error("ReceiveRewardAsync is Failed: " + error.msg);
            });
        }

        /// <summary>
        /// True only when the current UTC time lies inside the cached season window and the phase
        /// is Running. With showMessage set, a false result also opens the season-over dialogue.
        /// </summary>
        public bool IsRunningSeason(bool showMessage)
        {
            bool check = IsAvailableTime() && lastSeason.phase == SeasonPhase.Running;
            if (showMessage && !check)
            {
                new ModalModule.OpenDialogueMessage()
                {
                    Description = LocalizationDataRepository.TranslateText("Text/SakaarArena/SeasonOverGotoMainMenu"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/ConfirmCancelPopup"),
                    OnConfirmAction = delegate()
                    {
                        if (GameSystem.FindModule<MVStateModule>().CurrentState != MVStateModule.State.Laboratory)
                        {
                            new MVStateModule.SwitchToLaboratory().Dispatch();
                        }
                    }
                }.Dispatch();
            }
            return check;
        }

        /// <summary>
        /// True only when both bounds are known and now lies strictly between them.
        /// </summary>
        private bool IsAvailableTime()
        {
            var now = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
            // A missing bound defaults to now, which makes the strict comparison fail. With no
            // cached season, both bounds are now and the result is false.
            var start = now;
            var end = now;

            if(lastSeason != null && lastSeason.startTime.HasValue)
            {
                start = lastSeason.startTime.Value;
            }

            if (lastSeason != null && lastSeason.endTime.HasValue)
            {
                end = lastSeason.endTime.Value;
            }

            return start < now && now < end;
        }
    }
}
