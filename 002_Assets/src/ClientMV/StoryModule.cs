/*
 * Wraps the stage RPCs for story, trial, blitz trial and infinity tower play in methods that
 * report through callbacks. Start, Finish, Cancel and UseInstantTicket turn a duel type and
 * difficulty into a StageType through its string form. The first three skip the request during any
 * tutorial stage except the last. The RPC module is looked up again on every call. The Get…Info
 * methods read cached rows from the injected server data. Ranking reads keep the player's own
 * rank, floor and turn count in properties and in player prefs.
 */
using Melvezo;
using ClientMV.Protocol;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;
using DuelType = EvtaRel.Duel.DuelType;
using System.Collections.Generic;
using ClientMV.Data;

namespace ClientMV
{
    class StoryModule : Module
    {
        /// <summary>
        /// Source of the cached rows returned by the Get…Info methods; reading them sends no
        /// request.
        /// </summary>
        [Injection]
        SELRINOR.Network.ServerDataModule serverData;
        /// <summary>
        /// Used only by ReadInfinityRanking to keep the player's own ranking values across
        /// sessions.
        /// </summary>
        [Injection]
        PlayerPrefsModule playerPrefsModule;

        /// <summary>
        /// 無限の塔でのあなたの順位
        /// </summary>
        public int? InfinityRank { get; set; }

        /// <summary>
        /// 無限の塔で入手可能な階層
        /// </summary>
        public int? InfinityWave { get; set; }

        /// <summary>
        /// 無限の塔でのプレイヤーの総戦闘ターン数
        /// </summary>
        public int? InfinityTurn { get; set; }

        public StoryModule()
        {
        }

        public static StoryModule GetInstance()
        {
            return GameSystem.FindModule<StoryModule>();
        }

        public override void OnRegistered()
        {
            base.OnRegistered();
            // Null means no ranking is known yet; the properties only gain values after a
            // ReadInfinityRanking reply that carries myInfo.
            InfinityRank = null;
            InfinityWave = null;
            InfinityTurn = null;
        }

        /// <summary>
        /// ストーリー開始を送信
        /// </summary>
        public void Start(DuelType type, StageDifficulty difficulty, int stageId, int deckIndex, System.Action success, System.Action fail)
        {
            // チュートリアル中ならこのメソッドは何もしない
            if (JoinBattleLineModule.IsTutorial && !JoinBattleLineModule.IsLastTutorialStage)
            {
                // Success is reported without any request, so the caller carries on as if the
                // server had accepted the start.
                success();
                return;
            }
            // Difficulty is folded into the stage type: the converter returns a raw string, and
            // FromRawValue maps it to a StageType value.
            var stageTypeStr = StoryModeConverter.ConvertStageTypeToString(type, difficulty);            
            var stageType = EnumImpl<StageType>.FromRawValue(stageTypeStr);
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();

            // The stage id is sent as its decimal string, so 12 becomes "12". Here success and
            // fail are not replaced with no-ops, so both must be non-null.
            rpc.Stage.StartAsync(stageType, stageId.ToString(), deckIndex,
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    // fail is called first, and the server's msg goes only to the error log, not
                    // to the caller.
                    fail();
                    Melvezo.Trace.Error("Story.StartAsync is Failed:" + result.msg);
                }
            );
        }

        /// <summary>
        /// ストーリーのクリアを送信
        /// </summary>
        public void Finish(DuelType type, StageDifficulty difficulty, int stageId, DuelFinishRecord duelFinishRecord, List<bool> star, System.Action success, System.Action fail)
        {
            // チュートリアル中ならこのメソッドは何もしない
            if (JoinBattleLineModule.IsTutorial && !JoinBattleLineModule.IsLastTutorialStage)
            {
                success();
                return;
            }
            var stageTypeStr = StoryModeConverter.ConvertStageTypeToString(type, difficulty);
            var stageType = EnumImpl<StageType>.FromRawValue(stageTypeStr);
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();

            // The star list is passed on unchanged; TutorialClear sends three entries.
            rpc.Stage.FinishAsync(stageType, stageId.ToString(), duelFinishRecord, star,
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.FinishAsync is Failed:" + result.msg);
                }
            );
        }

        /// <summary>
        /// ストーリーのキャンセルを送信
        /// </summary>
        public void Cancel(DuelType type, StageDifficulty difficulty, DuelFinishRecord duelFinishRecord, System.Action success, System.Action fail)
        {
            // チュートリアル中ならこのメソッドは何もしない
            if (JoinBattleLineModule.IsTutorial && !JoinBattleLineModule.IsLastTutorialStage)
            {
                success();
                return;
            }
            var stageTypeStr = StoryModeConverter.ConvertStageTypeToString(type, difficulty);
            var stageType = EnumImpl<StageType>.FromRawValue(stageTypeStr);
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // No stage id is sent on cancel, only the stage type and the finish record.
            rpc.Stage.CancelAsync(stageType, duelFinishRecord,
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.CancelAsync is Failed:" + result.msg);
                }
            );
        }

        /// <summary>
        /// ストーリーの即時達成 チケットの使用
        /// </summary>
        public void UseInstantTicket(DuelType type, StageDifficulty difficulty, int stageId, int count, System.Action success)
        {
            var stageTypeStr = StoryModeConverter.ConvertStageTypeToString(type, difficulty);
            var stageType = EnumImpl<StageType>.FromRawValue(stageTypeStr);
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // This method does not check for the tutorial and has no fail callback. On failure it
            // only logs an error, and success is not called.
            rpc.Stage.UseInstantTicketAsync(stageType, stageId.ToString(), count,
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    Melvezo.Trace.Error("Story.UseInstantTicketAsync is Failed:" + result.msg);
                }
            );
        }

        /// <summary>
        /// チュートリアルのクリアを送信
        /// </summary>
        public void TutorialClear(System.Action success)
        {
            // Fallback leader name, replaced by the current deck's leader whenever a DeckModule is
            // registered.
            string leaderName = "PlayerMale01";
            var deckModule = GameSystem.FindModule<DeckModule>();
            if (deckModule != null)
            {
                var deck = deckModule.CurrentDeckInfo;
                leaderName = deck.LeaderCard;
            }

            // Tutorial clearing always reports against the Normal campaign stage type.
            var stageTypeStr = StoryModeConverter.ConvertStageTypeToString(DuelType.CampaignStage, StageDifficulty.Normal);
            var stageType = EnumImpl<StageType>.FromRawValue(stageTypeStr);
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // The leader name must parse as a LeaderName raw value for the record to be built.
            var finishRecord = DuelFinishRecord.CreateDummy(true, EnumImpl<LeaderName>.FromRawValue(leaderName));

            //チュートリアルではスタートして、終わるだけ。
            rpc.Stage.StartAsync(stageType, 100001.ToString(), 0,
                (result) =>
                {
                    // All three star flags are sent as false.
                    rpc.Stage.FinishAsync(stageType, 100001.ToString(), finishRecord, new List<bool> { false, false, false },
                        (result2) =>
                        {
                            success();
                        },
                        (result2) =>
                        {
                            Melvezo.Trace.Error("Story.TutorialClear is Failed:" + result2.msg);
                        }
                    );
                },
                (result1) =>
                {
                    Melvezo.Trace.Error("Story.TutorialClear is Failed:" + result1.msg);
                }
            );
        }

        public TrialRow GetOperationInfo()
        {
            return serverData.User.Trial.TryRead();
        }

        /// <summary>
        /// 演習モードの倒した相手を再登場させます
        /// </summary>
        public void ResetOperation(System.Action success = null, System.Action fail = null)
        {
            // Null callbacks become no-ops, so the RPC replies can call them without checks.
            success = success ?? (() => { });
            fail = fail ?? (() => { });

            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // Asks the server to bring back the trial opponents that were already defeated.
            rpc.Stage.ResetTrialAsync(
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.ResetTrialAsync is Failed:" + result.msg);
                }
            );
        }

        public BlitzTrialRow GetBlitzTrialInfo()
        {
            return serverData.User.BlitzTrial.TryRead();
        }

        /// <summary>
        /// 블리츠 공략의 상대를 새로 받습니다 (ResetOperation 의 블리츠판)
        /// </summary>
        public void ResetBlitzTrial(System.Action success = null, System.Action fail = null)
        {
            // Null callbacks become no-ops, as in ResetOperation.
            success = success ?? (() => { });
            fail = fail ?? (() => { });

            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpc.Stage.ResetBlitzTrialAsync(
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.ResetBlitzTrialAsync is Failed:" + result.msg);
                }
            );
        }

        /// <summary>
        /// Sub-quest results keyed by stage id. Push can store several ids, but any pop empties the
        /// whole map.
        /// </summary>
        Dictionary<int, List<bool>> lastSubQuest = new Dictionary<int, List<bool>>();

        public void PushSubQuest(int stageID, List<bool> subquest)
        {
            lastSubQuest.AddOrUpdate(stageID, subquest);
        }

        public List<bool> PopSubQuest(int stageID)
        {
            List<bool> subquest = null;
            // A missing id leaves subquest null. The map is cleared either way. For example, after
            // pushing stage 5 and then stage 7, popping 5 returns stage 5's list, and a later pop
            // of 7 returns null.
            lastSubQuest.TryGetValue(stageID, out subquest);
            lastSubQuest.Clear();
            return subquest;
        }

        public InfinityRow GetInfinityModeInfo()
        {
            return serverData.User.Infinity.TryRead();
        }

        /// <summary>
        /// 無限の塔の情報のリセットをサーバーへ送信
        /// </summary>
        public void ResetInfinityMode(System.Action success = null, System.Action fail = null)
        {
            // Null callbacks become no-ops, as in ResetOperation.
            success = success ?? (() => { });
            fail = fail ?? (() => { });

            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpc.Stage.ResetInfinityAsync(true,
                (result) =>
                {
                    success();
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.ResetInfinityAsync is Failed:" + result.msg);
                }
            );
        }

        public void ReadInfinityRanking(System.Action<Stage_ReadInfinityRanking.Ret> success = null, System.Action fail = null)
        {
            success = success ?? ((result) => { });
            fail = fail ?? (() => { });

            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            rpc.Stage.ReadInfinityRankingAsync(
                (result) =>
                {
                    // A reply with myInfo fills all three properties from rank, floor and
                    // totalTurn.
                    if (result.myInfo != null)
                    {
                        this.InfinityRank = result.myInfo.rank;
                        this.InfinityWave = result.myInfo.floor;
                        this.InfinityTurn = result.myInfo.totalTurn;

                        // ランキング画面はランキングシステム中に１回開いたきりかもしれないので、システムを使用しているときは値を持っておくようにする
                        playerPrefsModule.SetIntWithoutSave("InfinityRank", InfinityRank.Value);
                        playerPrefsModule.SetIntWithoutSave("InfinityWave", InfinityWave.Value);
                        playerPrefsModule.SetIntWithoutSave("InfinityTurn", InfinityTurn.Value);
                        // The three values are written without saving, then saved once together.
                        playerPrefsModule.Save();
                    }
                    else
                    {
                        // Without myInfo, only the in-memory properties are cleared. Values saved
                        // earlier in player prefs stay as they were.
                        InfinityRank = null;
                        InfinityWave = null;
                        InfinityTurn = null;
                    }
                    // success gets the whole reply in both branches, after the properties are
                    // updated, so the callback can read them.
                    success(result);
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.ReadInfinityRankingAsync is Failed:" + result.msg);
                }
            );
        }

        public void ReadTopInfinityRanking(int from, System.Action<Stage_ReadTopInfinityRanking.Ret> success = null, System.Action fail = null)
        {
            success = success ?? ((result) => { });
            fail = fail ?? (() => { });

            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // from is passed to the server unchanged. The reply goes to success without being
            // cached here, so the properties stay as they are.
            rpc.Stage.ReadTopInfinityRankingAsync(from,
                (result) =>
                {
                    success(result);
                },
                (result) =>
                {
                    fail();
                    Melvezo.Trace.Error("Story.ReadTopInfinityRankingAsync is Failed:" + result.msg);
                }
            );
        }
    }
}
