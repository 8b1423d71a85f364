/*
 * Wraps the Lab Arena server calls for the client. Each Read method sends one request, caches the
 * season or player record where relevant, and passes the reply to a callback. A NOT_IN_SEASON
 * failure either goes to an optional fail callback or opens a dialog that returns the player to
 * the Laboratory state. The Init methods chain these reads, each starting only inside the previous
 * success callback, and pass out the combined results. The season checks read the cached
 * lastSeason, so they reflect the most recent successful season read.
 */
using static ClientMV.Data.DB;
using System;
using System.Linq;
using System.Text;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;

using ClientMV.UI.Modal;
using ClientMV.UI;
using EvtaRel;
using Protocol = ClientMV.Protocol;
using DrasaBex;

namespace ClientMV
{
    class LabArenaModule : Module
    {
        /// <summary>
        /// Cached season from the last successful ReadSeasonInfo (also set in InitLabArenaResult);
        /// IsAvailableTime and IsRunningSeason read only this cache and never query the server
        /// themselves.
        /// </summary>
        Protocol.PVPSeason lastSeason = null;
        /// <summary>
        /// Last record returned by ReadSeasonRecord; InitLabArenaResult hands it to notSeason, so
        /// it may be null or from an earlier call.
        /// </summary>
        Protocol.SeasonRecordRow myRecord = null;

        
        /// <summary>
        /// Looks up the RPC module on every access instead of holding a reference.
        /// </summary>
        Protocol.SilvervineRPC.LabArenaHandler rpcArena
        {
            get
            {
                RPCModule rpc = GameSystem.FindModule<RPCModule>();
                return rpc.LabArena;
            }
        }

        public class CurrentSeasonStatus
        {
            public bool Valid;
            public Timestamp StartTime;
            public Timestamp? EndTime;

            /// <summary>
            /// Valid is false when there is no last season or it has no start time, and both times
            /// are then MinValue; when valid, EndTime can still be null.
            /// </summary>
            public CurrentSeasonStatus(Protocol.LabArena_ReadSeasonInfo.Ret season)
            {
                var lastSeason = season.lastSeason;

                if (lastSeason?.startTime == null)
                {
                    Valid = false;
                    StartTime = Timestamp.MinValue;
                    EndTime = Timestamp.MinValue;
                }
                else
                {
                    Valid = true;
                    StartTime = lastSeason.startTime.Value;
                    EndTime = lastSeason.endTime;
                }
            }
        }

        public class SeasonEndReward
        {
            public bool Available;
            public int SeasonNumber;
            public string Tier;
            public int Rank;
            public int Score;

            /// <summary>
            /// Rank falls back to 0 when absent; with no record, SeasonNumber and Score stay 0 and
            /// Tier stays null.
            /// </summary>
            public SeasonEndReward(Protocol.LabArena_ReadRewardInfo.Ret rewardInfo)
            {
                Available = rewardInfo.available;
                Rank = rewardInfo.rank ?? 0;

                if (rewardInfo.record != null)
                {
                    // The season number is the last colon-separated segment of the ranking name
                    // plus one, e.g. "arena:4" gives 5.
                    SeasonNumber = rewardInfo.record.rankingName.Split(':').Last().ToInt() + 1;
                    Tier = rewardInfo.record.tier;
                    Score = rewardInfo.record.tierScore;
                }
            }
        }

        public void InitLabArenaState(Action<CurrentSeasonStatus, SeasonEndReward> info)
        {
            // Season info is read first, then reward info; if either request fails, only an error
            // is logged and info is never invoked.
            ReadSeasonInfo((seasonResult) =>
            {
                ReadRewardInfo((rewardResult) =>
                {
                    var season = new CurrentSeasonStatus(seasonResult);
                    // A null reward reply gives a null reward rather than an empty one.
                    var reward = rewardResult == null ? null : new SeasonEndReward(rewardResult);

                    info.Invoke(season, reward);
                });
            });
        }

        public void InitLabArenaInfo(Action<Protocol.LabArena_ReadSeasonInfo.Ret, Protocol.LabArena_ReadRanking.Ret, int> info)
        {
            // This one-argument call resolves to IsRunningSeason(bool showMessage), so no dialog
            // appears; it uses the cached season, and if that check fails nothing is invoked.
            if (IsRunningSeason(false) == true)
            {
                // No fail callback is given, so a NOT_IN_SEASON reply for the record ends the
                // chain silently.
                ReadSeasonRecord(
                    (recordResult) =>
                    {
                        ReadSeasonInfo((seasonResult) =>
                        {
                            ReadRanking((rankingResult) =>
                            {
                                // Only the record's tierScore is passed on, not the whole record.
                                info.Invoke(seasonResult, rankingResult, recordResult.tierScore);
                            });
                        });
                    },
                    null
                );
            }
        }

        public void InitLabArenaResult(Action<Protocol.SeasonRecordRow, Protocol.LabArena_ReadRanking.Ret> info, Action<Protocol.SeasonRecordRow> notSeason)
        {
            ReadSeasonInfo((seasonResult) =>
            {
                lastSeason = seasonResult.lastSeason;

                if (lastSeason != null)
                {
                    if (lastSeason.endTime != null && lastSeason.endTime != null)
                    {
                        // Converts the UTC end time to local time so the push fires at the right
                        // local moment.
                        var localEndTime = TimeZone.CurrentTimeZone.ToLocalTime(lastSeason.endTime.Value.ToDateTime(Timezone.UTC));
                        // The reminder is scheduled one hour before the season ends, e.g. an end
                        // of 15:00 UTC seen from UTC+9 gives 00:00 local and a send time of 23:00.
                        var sendTime = localEndTime.AddHours(-1);

                        ToyModule.ToyLocalPush toyPush = new ToyModule.ToyLocalPush()
                        {
                            localPushType = ToyModule.LocalPushType.LabArenaClose,
                            pushMsg = LocalizationDataRepository.TranslateText("Text/Push/LabArenaEnd"),
                            sendTime = sendTime
                        };
                        toyPush.Dispatch();

                        Debug.LogFormat("set push - lab arena season endtime alarm : {0}", sendTime);
                    }
                }

                // Uses the lastSeason just stored above, so the time window check reflects this
                // fresh reply.
                if (IsAvailableTime() == true)
                {
                    ReadSeasonRecord(
                        (recordResult) =>
                        {
                            ReadRanking((rankingResult) =>
                            {
                                info.Invoke(recordResult, rankingResult);
                            });
                        },
                        () => { notSeason.Invoke(myRecord); }
                    );
                }
                else
                {
                    notSeason.Invoke(myRecord);
                }
            });
        }

        public void ReadSeasonInfo(Action<Protocol.LabArena_ReadSeasonInfo.Ret> success)
        {
            rpcArena.ReadSeasonInfoAsync((result) =>
            {
                // Refreshes the cache before the callback runs, so the callback can already rely
                // on the IsRunningSeason checks.
                lastSeason = result.lastSeason;
                success(result);
            },
            (result) =>
            {
                Trace.Error("ReadSeasonInfoAsync is Failed: " + result.msg);
            });
        }

        public void ReadSeasonRecord(Action<Protocol.SeasonRecordRow> success, Action fail = null)
        {
            rpcArena.ReadSeasonRecordAsync((result) =>
            {
                // The record is cached before success runs, so later notSeason calls can reuse it.
                myRecord = result.record;
                success(result.record);
            },
            (result) =>
            {
                // Only NOT_IN_SEASON reaches fail; any other error just logs and neither callback
                // runs.
                if (result.msg == "NOT_IN_SEASON")
                {
                    fail?.Invoke();
                    return;
                }

                Trace.Error("ReadSeasonRecordAsync is Failed: " + result.msg);
            });
        }

        public void ReadRanking(Action<Protocol.LabArena_ReadRanking.Ret> success)
        {
            rpcArena.ReadRankingAsync((result) =>
            {
                success(result);
            },
            (result) =>
            {
                if (result.msg == "NOT_IN_SEASON")
                {
                    var zstring = new StringBuilder();
                    // The dialog text joins the arena name and the quit text with a space.
                    zstring.Append(LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/LabArena")).Append(" ").Append(LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Quit"));
                    new ModalModule.OpenDialogueMessage()
                    {
                        Description = zstring.ToString(),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = () =>
                        {
                            var mvState = GameSystem.FindModule<MVStateModule>();
                            // Switches state only when not already in the Laboratory, avoiding a
                            // redundant state change.
                            if (mvState.CurrentState != MVStateModule.State.Laboratory)
                            {
                                new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
                            }
                        }
                    }.Dispatch();
                    return;
                }
                Trace.Error("ReadRankingAsync is Failed: " + result.msg);
            });
        }

        public void ReadTopRanking(int from, Action<Protocol.LabArena_ReadTopRanking.Ret> success)
        {
            // from is passed straight through to the server request as its starting position.
            rpcArena.ReadTopRankingAsync(from, (result) =>
            {
                success(result);
            },
            (result) =>
            {
                // Handles NOT_IN_SEASON the same way ReadRanking does.
                if (result.msg == "NOT_IN_SEASON")
                {
                    var zstring = new StringBuilder();
                    zstring.Append(LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/LabArena")).Append(" ").Append(LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Quit"));
                    new ModalModule.OpenDialogueMessage()
                    {
                        Description = zstring.ToString(),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = () =>
                        {
                            var mvState = GameSystem.FindModule<MVStateModule>();
                            if (mvState.CurrentState != MVStateModule.State.Laboratory)
                            {
                                new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
                            }
                        }
                    }.Dispatch();
                    return;
                }
                Trace.Error("ReadTopRankingAsync is Failed: " + result.msg);
            });
        }

        public void ReadRewardInfo(Action<Protocol.LabArena_ReadRewardInfo.Ret> success)
        {
            rpcArena.ReadRewardInfoAsync((result) =>
            {
                success(result);
            },
            (result) =>
            {
                Trace.Error("ReadRewardInfoAsync is Failed: " + result.msg);
            });
        }

        public void ReceiveReward(Action success)
        {
            rpcArena.ReceiveRewardAsync((result) =>
            {
                success();
            },
            (result) =>
            {
                Trace.Error("ReceiveRewardAsync is Failed: " + result.msg);
            });
        }

        public bool IsRunningSeason(bool showMessage)
        {
            // When lastSeason is null, IsAvailableTime returns false and the phase is never read,
            // so there is no null dereference here.
            var isBigningSeason = IsAvailableTime() && lastSeason.phase == SeasonPhase.Running;
            // The dialog appears only when the season is not running and the caller asked for the
            // message.
            if (isBigningSeason == false && showMessage == true)
            {
                var zstring = new StringBuilder();
                zstring.Append(LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/LabArena")).Append(" ").Append(LocalizationDataRepository.TranslateText("Text/Popup/VersionCheck/Quit"));
                new ModalModule.OpenDialogueMessage()
                {
                    Description = zstring.ToString(),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    OnConfirmAction = () =>
                    {
                        var mvState = GameSystem.FindModule<MVStateModule>();
                        if (mvState.CurrentState != MVStateModule.State.Laboratory)
                        {
                            new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch();
                        }
                    }
                }.Dispatch();
            }

            return isBigningSeason;
        }

        private bool IsAvailableTime()
        {
            var now = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
            var startTime = now;
            var endTime = now;

            // Missing start or end times default to now, and since the comparison below is strict,
            // the result is then false.
            if (lastSeason != null && lastSeason.startTime != null)
                startTime = lastSeason.startTime.Value;

            if (lastSeason != null && lastSeason.endTime != null)
                endTime = lastSeason.endTime.Value;

            // Both bounds are exclusive: at exactly the start or end timestamp the season is not
            // available.
            return startTime < now && now < endTime;
        }

        public bool IsRunningSeason()
        {
            // The parameterless form always shows the closing dialog when the season is not
            // running.
            return IsRunningSeason(true);
        }

        /// <summary> includeClosingTime: 마감 중(Finishing)인 시즌도 진행 중으로 칩니다 </summary>
        public bool IsRunningSeason(bool includeClosingTime, bool showMessage = false)
        {
            // A Finishing season counts as running even outside the time window, and no message is
            // shown in that case.
            if (includeClosingTime && lastSeason != null && lastSeason.phase == SeasonPhase.Finishing)
                return true;
            // This calls the single-bool overload, because a candidate that needs no default
            // arguments is preferred.
            return IsRunningSeason(showMessage);
        }
    }
}
