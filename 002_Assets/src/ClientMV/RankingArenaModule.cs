/*
 * Loads ranking-arena data from the server through RPC calls (season info, own season record,
 * rankings, top-ranking pages, reward info and reward claiming) and hands each result to a caller
 * callback or to a dispatched UI message. ReadSeasonInfo caches lastSeason and ReadSeasonRecord
 * caches myRecord. IsAvailableTime and IsRunningSeason work only from that cached lastSeason, so
 * their answer reflects the most recent season fetch. The Init methods and the UI handler chain
 * reads by nesting callbacks, so a final callback fires only after every earlier request
 * succeeded, and a failure that is only logged stops the chain without calling back. A
 * "NOT_IN_SEASON" failure either runs a fallback or shows a dialog that sends the player to the
 * main menu.
 */
using System.Collections.Generic;
using System.Linq;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using ClientMV.UI.RankingArena;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using ClientMV.UI.Rank;
using ClientMV.UI.Shop;
using UnityEngine;

namespace ClientMV
{
    public class RankingArenaModule : Module
    {
        /// <summary>
        /// Key under which IsCompetitionArena reads the user's stored ranked season record.
        /// </summary>
        private readonly string PVP_SEASON_KEY = "rankingPVP";
        private ServerDataModule serverData;
        /// <summary>
        /// Cached from the latest season-info response; while it is null, IsAvailableTime and
        /// IsRunningSeason return false.
        /// </summary>
        private PVPSeason lastSeason;
        
        /// <summary> 서버에서 즉시 확인해볼 수 있는 내 시즌 데이터 기록임 </summary>
        private SeasonRecordRow myRecord;
        
        public RankingArenaModule()
        {
        }

        public override void OnRegistered()
        {
            // The server data module is looked up once at registration, so IsCompetitionArena
            // needs OnRegistered to have run first.
            serverData = GameSystem.FindModule<ServerDataModule>();
        }

        [Handler]
        private void Handler(RankPVPUI.ShowRankingInfoUI msg)
        {
            // Blitz requests get no response from this handler.
            if (msg.IsBlitz)
                return;

            // The check uses the cached lastSeason without showing a dialog; season info and
            // rankings are fetched only while a season is running.
            if (this.IsRunningSeason(false))
            {
                this.ReadSeasonInfo(seasonResult => 
                {
                    this.ReadRanking(rankingResult => 
                    {
                        var info = new RankingArenaInfoUI.Show
                        {
                            EndTime = seasonResult.lastSeason.endTime ?? seasonResult.schedule.endTime,
                            Top100RankList = rankingResult.topRankers.Select(x => ArenaScrollData.CreateRankingArenaScrollData(x, rankingResult.userCaches[x.userId])).ToList(),
                            RewardDataList = CompetitiveArenaDataRepository.GetAllValues().Select(x => new RankingArenaRewardData(x, false)).ToList()
                        };
                        info.Dispatch();
                    });
                });
            }
            else
            {
                // Outside a running season the UI still receives the full reward table, but with
                // no end time and an empty ranking list.
                var info = new RankingArenaInfoUI.Show
                {
                    EndTime = null,
                    Top100RankList = new List<ArenaScrollData>(),
                    RewardDataList = CompetitiveArenaDataRepository.GetAllValues().Select(x => new RankingArenaRewardData(x, false)).ToList()
                };
                info.Dispatch();
            }
        }

        /// <summary>
        /// Does nothing unless the stored season record counts as a competition arena; otherwise
        /// season info and reward info are read in sequence and passed together.
        /// </summary>
        public void InitRankingArenaState(System.Action<RankingArena_ReadSeasonInfo.Ret, RankingArena_ReadRewardInfo.Ret> info)
        {
            if (IsCompetitionArena())
            {
                this.ReadSeasonInfo(seasonResult => 
                {
                    this.ReadRewardInfo(rewardResult => 
                    {
                        info(seasonResult, rewardResult);
                    });
                });
            }
        }
        
        public void InitRankingArenaInfo(System.Action<RankingArena_ReadSeasonInfo.Ret, RankingArena_ReadRanking.Ret, int> info)
        {
            if (this.IsRunningSeason(false))
            {
                // Record, season info and ranking are read in that order, so the callback gets the
                // player's tierScore together with fresh season and ranking data; if no season is
                // running, info is never called.
                ReadSeasonRecord(recordResult => 
                {
                    ReadSeasonInfo(seasonResult => 
                    {
                        ReadRanking(rankingResult => 
                        {
                            info(seasonResult, rankingResult, recordResult.tierScore);
                        });
                    });
                });
            }
        }

        /// <summary>
        /// Refreshes season info and schedules the season-end reminder, then reports either the
        /// player's record with the ranking or, outside the season window, only the cached record
        /// through notSeason.
        /// </summary>
        public void InitRankingArenaResult(System.Action<SeasonRecordRow, RankingArena_ReadRanking.Ret> info, System.Action<SeasonRecordRow> notSeason)
        {
            ReadSeasonInfo(seasonResult =>
            {
                this.lastSeason = seasonResult.lastSeason;

                if (this.lastSeason != null)
                {
                    if (this.lastSeason.endTime != null && this.lastSeason.endTime != null)
                    {
                        // The UTC end time is converted to the device's local time and the push is
                        // set one hour earlier; an end of 20:00 local gives a push at 19:00.
                        var lastLocalTime = System.TimeZone.CurrentTimeZone.ToLocalTime(this.lastSeason.endTime.Value.ToDateTime(Timezone.UTC));
                        var pushTime = lastLocalTime.AddHours(-1);
                        new ToyModule.ToyLocalPush
                        {
                            localPushType = ToyModule.LocalPushType.RankingArenaClose,
                            pushMsg = LocalizationDataRepository.TranslateText("Text/Push/RankingArenaEnd"),
                            sendTime = pushTime
                        }.Dispatch();
                        Debug.LogFormat("set push - arena(rankingPvP) season endtime alram : {0}", pushTime);
                    }
                }

                // The window check uses the lastSeason that was just refreshed above.
                if (IsAvailableTime())
                {
                    this.ReadSeasonRecord(recordResult =>
                    {
                        this.ReadRanking(rankingResult =>
                        {
                            info(recordResult, rankingResult);
                        });
                    }, () => 
                    { 
                        // Reached when the server answers NOT_IN_SEASON; myRecord is the last
                        // record read successfully and is null if none has been read yet.
                        notSeason(myRecord);
                    });
                }
                else
                {
                    // Outside the window no record request is made, so the cached myRecord is
                    // passed as is.
                    notSeason(myRecord);
                }
            });
        }

        public void ReadSeasonInfo(System.Action<RankingArena_ReadSeasonInfo.Ret> success)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // Every successful season-info read refreshes lastSeason before the caller sees the
            // result, so later time checks use it; failures are only logged and success is not
            // called.
            rpc.RankingArena.ReadSeasonInfoAsync(result =>
            {
                this.lastSeason = result.lastSeason;
                success(result);
            }, (result => { Trace.Error("ReadSeasonInfoAsync is Failed: " + result.msg); }));
        }

        public void ReadSeasonRecord(System.Action<SeasonRecordRow> success, System.Action fail = null)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.RankingArena.ReadSeasonRecordAsync(result =>
            {
                // Cached before success runs, so later notSeason callbacks can fall back to this
                // record.
                myRecord = result.record;
                success(result.record);
            }, result =>
            {
                // Only the NOT_IN_SEASON message goes to the optional fail callback; any other
                // failure is logged and neither callback runs.
                if (result.msg == "NOT_IN_SEASON")
                    fail?.Invoke();
                else
                    Trace.Error("ReadSeasonRecordAsync is Failed: " + result.msg);
            });
        }

        public void ReadRanking(System.Action<RankingArena_ReadRanking.Ret> success)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.RankingArena.ReadRankingAsync(result =>
            {
                success(result);
            }
                , result =>
                {
                    // When the server reports that the season has ended, a confirmation dialog is
                    // shown instead of an error log.
                    if (result.msg == "NOT_IN_SEASON")
                    {
                        var message = new ModalModule.OpenDialogueMessage()
                        {
                            Description = LocalizationDataRepository.TranslateText("Text/CompetitiveArena/SeasonOverGotoMainMenu"),
                            ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                            OnConfirmAction = () =>
                            {
                                var module = GameSystem.FindModule<MVStateModule>();
                                // Confirming switches to the main menu unless that is already the
                                // current state.
                                if (module.CurrentState != MVStateModule.State.MainMenu)
                                {
                                    new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                                }
                            }
                        };
                        message.Dispatch();
                    }
                    else
                    {
                        Trace.Error("ReadRankingAsync is Failed: " + result.msg);
                    }
                });
        }

        /// <summary>
        /// Fetches a page of top rankings; from is forwarded unchanged to the server, and
        /// NOT_IN_SEASON failures are handled the same way as in ReadRanking.
        /// </summary>
        public void ReadTopRanking(int from, System.Action<RankingArena_ReadTopRanking.Ret> success)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.RankingArena.ReadTopRankingAsync(from,
                result =>
                {
                    success(result);
                }
                , result =>
                {
                    if (result.msg == "NOT_IN_SEASON")
                    {
                        var message = new ModalModule.OpenDialogueMessage()
                        {
                            Description = LocalizationDataRepository.TranslateText("Text/CompetitiveArena/SeasonOverGotoMainMenu"),
                            ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                            OnConfirmAction = () =>
                            {
                                var module = GameSystem.FindModule<MVStateModule>();
                                if (module.CurrentState != MVStateModule.State.MainMenu)
                                {
                                    new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                                }
                            }
                        };
                        message.Dispatch();
                    }
                    else
                    {
                        Trace.Error("ReadTopRankingAsync is Failed: " + result.msg);
                    }
                });
        }

        public void ReadRewardInfo(System.Action<RankingArena_ReadRewardInfo.Ret> success)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // Failures are only logged, so success is never called for them.
            rpc.RankingArena.ReadRewardInfoAsync(result =>
            {
                success(result);
            }
                , result =>
                {
                    Trace.Error("ReadRewardInfoAsync is Failed: " + result.msg);
                });
        }

        /// <summary>
        /// success takes no arguments because the response content is not used; failures are only
        /// logged.
        /// </summary>
        public void ReceiveReward(System.Action success)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.RankingArena.ReceiveRewardAsync(result =>
            {
                success();
            }
                , result =>
                {
                    Trace.Error("ReceiveRewardAsync is Failed: " + result.msg);
                });
        }

        /// <summary>
        /// This parameterless overload shows the season-over dialog when no season is running.
        /// </summary>
        public bool IsRunningSeason()
        {
            return IsRunningSeason(true);
        }

        public bool IsRunningSeason(bool showMessage)
        {
            // If the time check fails, the phase is not evaluated; otherwise the cached season
            // must also be in the Running phase.
            if (!IsAvailableTime() || this.lastSeason.phase != SeasonPhase.Running)
            {
                if (showMessage)
                {
                    var message = new ModalModule.OpenDialogueMessage()
                    {
                        Description = LocalizationDataRepository.TranslateText("Text/CompetitiveArena/SeasonOverGotoMainMenu"),
                        ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                        OnConfirmAction = () =>
                        {
                            var module = GameSystem.FindModule<MVStateModule>();
                            if (module.CurrentState != MVStateModule.State.MainMenu)
                            {
                                new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                            }
                        }
                    };
                    message.Dispatch();
                }
                return false;
            }
            return true;
        }

        public bool IsCompetitionArena()
        {
            // The competition-arena decision depends only on the locally stored season record
            // under PVP_SEASON_KEY, with no server call.
            var seasonData = this.serverData.User.SeasonRecord.ReadByKey(PVP_SEASON_KEY);
            return DuelPVPTierDataRepository.IsCompetitionArena(seasonData);
        }

        private bool IsAvailableTime()
        {
            // Both bounds default to now, so a missing start or end time makes the strict
            // comparison false; with start 10:00, end 12:00 and now 11:00 the result is true,
            // while now exactly at 10:00 gives false.
            Timestamp nowTimeStamp = Timestamp.FromDateTime(System.DateTime.UtcNow, Timezone.UTC);
            Timestamp StartTimeStamp = nowTimeStamp;
            Timestamp EndTimeStamp = nowTimeStamp;
            if (lastSeason != null && lastSeason.startTime != null)
                StartTimeStamp = lastSeason.startTime.Value;
            if (lastSeason != null && lastSeason.endTime != null)
                EndTimeStamp = lastSeason.endTime.Value;

            return StartTimeStamp < nowTimeStamp && nowTimeStamp < EndTimeStamp;
        }
    }
}
