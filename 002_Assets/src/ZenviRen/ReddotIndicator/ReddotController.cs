/*
 * Routes game messages and server table updates to ReddotIndicatorModule, which owns the indicator
 * state and its persistence. A successful login initializes the module and seeds the indicators it
 * can compute from user data. After that, each handler recomputes or sets only the indicators its
 * event touches. Every handler except the reset one returns at once while the module is not
 * initialized, so events that arrive before login seeding are dropped by this controller. Handlers
 * tagged with a table name run when the server data module reports that table changed.
 */
using System;
using System.Linq;
using Melvezo;
using DrasaBex;
using UnityEngine;
using ZenviRen.Data;
using ClientMV;
using ClientMV.Data;
using ClientMV.ReddotIndicator;
using SELRINOR.Network;

namespace ZenviRen.ReddotIndicator
{
    using static ClientMV.Data.DB;
    class ReddotController : Module
    {	
        /// <summary>
        /// The guild card-request handler looks up PlayerPrefsModule through GameSystem.FindModule;
        /// the guild-removal and notice handlers use this injected field.
        /// </summary>
        [Injection] private PlayerPrefsModule playerPrefsModule;
        [Injection] private ReddotIndicatorModule reddotModule;
        
        #region MessageHandle
        // 로그인이 끝나 유저 데이터를 쓸 수 있을 때 시작하고, 재접속(ReconnectSceneMainModule)이 로그인 전에 되돌립니다
        [Handler]
        void OnHandle(LoginModule.LoginSuccessMessage msg)
        {
            // InitModule comes before every seeding call. Guild membership, guild
            // card-requestable, shop, and event quest and stage indicators are not seeded at
            // login; only their own handlers below recompute them.
            reddotModule.InitModule();

            // 로그인 때 받은 유저 데이터로 표시를 처음 채웁니다. 그 뒤로는 아래 테이블 갱신 핸들러가 고칩니다
            reddotModule.UpdateMailIndicatorStatus();
            reddotModule.UpdateDailyMissionIndicator();
            reddotModule.UpdateTrialIndicatorStatus();
            reddotModule.UpdateChallengeIndicatorStatus();
            reddotModule.UpdateArenaIndicatorStatus();
            reddotModule.UpdateSpecialOpsIndicatorStatus();
            reddotModule.UpdateDailyStageIndicatorStatus();
            reddotModule.UpdateCardIndicatorStatus();
            // Leaders are loaded as a whole here, while later leader changes arrive through
            // update_leader with only the changed keys.
            reddotModule.LoadLeaderIndicatorStatus();
            reddotModule.UpdateCollectionIndicatorStatus();
            reddotModule.UpdateFriendIndicatorStatus();
            reddotModule.UpdateAttendanceIndicatorStatus();
            reddotModule.UpdateGuildJoinRequestIndicatorStatus();
            reddotModule.UpdateNoticeIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.ResetIndicatorMessage msg)
        {
            // Not guarded by IsInit, so a reset also runs before any login.
            reddotModule.Reset();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateIndicatorMessage msg)
        {
            // Until login has initialized the module, the message is ignored and the value it
            // carries is not kept for later.
            if(!reddotModule.IsInit)
                return;
            
            reddotModule.UpdateIndicator(msg.Type, msg.IsIndicate);
        }
        
        [Handler]
        void OnHandle(ReddotMessage.RemoveCardIndicatorMessage msg)
        {
            if(!reddotModule.IsInit)
                return;
            
            reddotModule.RemoveCardIndicator();
        }
        
        [Handler]
        void OnHandle(ReddotMessage.RemoveLeaderIndicatorMessage msg)
        {
            if(!reddotModule.IsInit)
                return;
            
            reddotModule.RemoveLeaderIndicator();
        }

        [Handler]
        void OnHandle(FriendInvitedMessage msg)
        {
            if(!reddotModule.IsInit)
                return;

            // An invite or acceptance switches the Friend indicator on directly, without
            // recomputing from the friend list.
            reddotModule.SetContentIndicator(IndicatorData.Friend, true);
        }
        
        [Handler]
        void OnHandle(FriendAcceptedMessage msg)
        {
            if(!reddotModule.IsInit)
                return;

            reddotModule.SetContentIndicator(IndicatorData.Friend, true);
        }
        
        // 친구 목록을 다시 받은 뒤 (FriendUIModule): 받은 친구 신청이 남았는지 다시 봅니다
        [Handler]
        void OnHandle(ClientMV.UI.Friend.FriendUIModule.UpdateFriendReddotIndicaotr msg)
        {
            if(!reddotModule.IsInit)
                return;

            reddotModule.UpdateFriendIndicatorStatus();
        }

        [Handler]
        void OnHandle(GuildAcceptedMessage msg)
        {
            if(!reddotModule.IsInit)
                return;

            // Joining, being kicked and the explicit guild call all run the same recompute.
            reddotModule.UpdateGuildIndicatorStatus();
        }

        [Handler]
        void OnHandle(GuildKickedMessage msg)
        {
            if(!reddotModule.IsInit)
                return;

            reddotModule.UpdateGuildIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateGuildReddotCall msg)
        {
            if(!reddotModule.IsInit)
                return;

            reddotModule.UpdateGuildIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateGuildCardRequestReddotCall msg)
        {
            if(!reddotModule.IsInit)
                return;

            var playerPrefs = Melvezo.GameSystem.FindModule<PlayerPrefsModule>();
            // The stored guild card-requestable key is removed first. Save runs only when
            // DeleteKeyWithoutSave returns true, so a false result triggers no Save.
            if (playerPrefs.DeleteKeyWithoutSave(ReddotIndicatorModule.GUILD_CARDREQUESTABLE_PLAYERPREFS_KEY))
                playerPrefs.Save();

            // Recomputed only after the stored key has been removed.
            reddotModule.UpdateGuildCardRequestableIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateGuildJoinRequestReddotCall msg)
        {
            if(!reddotModule.IsInit)
                return;

            reddotModule.UpdateGuildJoinRequestIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.CleanGuildRequestsCall msg)
        {
            if(!reddotModule.IsInit)
                return;
                
            // Clearing guild requests only switches GuildJoinRequest off; it does not recompute
            // from guild data.
            reddotModule.UpdateIndicator(IndicatorData.GuildJoinRequest, false);
        }

        [Handler]
        void OnHandle(ReddotMessage.RemoveAllGuildIndicatorStatus msg)
        {
            if (!reddotModule.IsInit)
                return;

            // Writes ContentStatus directly, then per guild kind rechecks the bottom menu and
            // stores false under that kind's content key, so up to five rounds run for the five
            // guild kinds. Kinds absent from ContentStatus are skipped, so nothing new is added to
            // it.
            foreach (IndicatorData type in Enum.GetValues(typeof(IndicatorData)))
            {
                if (type.IsGuildType() && reddotModule.IndicatorData.ContentStatus.ContainsKey(type))
                {
                    reddotModule.IndicatorData.ContentStatus[type] = false;
                    reddotModule.CheckBottomMenuIndicatorStatus(type);

                    var key = reddotModule.CreateContentIndicatorKey(type);
                    playerPrefsModule.SaveBoolIfChanged_Reddot(key, false);
                }
            }

        }

        [Handler]
        private void OnHandle(ReddotMessage.CheckBottomMenuIndicatorMessage msg)
        {
            if(!reddotModule.IsInit)
                return;
            
            reddotModule.CheckBottomMenuIndicatorStatus(msg.Type);
        }
        
        [Handler]
        void OnHandle(ReddotMessage.UpdateShopCall msg)
        {
            if (!reddotModule.IsInit)
                return;
            reddotModule.CheckAndUpdateShopIndicator();
        }
        
        [Handler]
        void OnHandle(ReddotMessage.UpdateEventModeCall msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            // Both event recomputes come before the dispatch. An update_quest change dispatches
            // the same call, but update_eventStageRecord does not.
            reddotModule.UpdateEventQuestIndicatorStatus();
            reddotModule.UpdateEventStageIndicatorStatus();
            new ReddotMessage.SetEventQuestReddotCall().Dispatch();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateSpecialOpsReddotCall msg)
        {
            if (!reddotModule.IsInit)
                return;
                
            reddotModule.UpdateSpecialOpsIndicatorStatus();
        }

        /// <summary>
        /// The string names a server table. Any card change recomputes card, collection and
        /// special-ops indicators, and msg.Changes is not read.
        /// </summary>
        [Handler("update_card")]
        void OnUpdateCard(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            reddotModule.UpdateCardIndicatorStatus();
            reddotModule.UpdateCollectionIndicatorStatus();
            reddotModule.UpdateSpecialOpsIndicatorStatus();
        }
        
        [Handler("update_leader")]
        void OnUpdateLeader(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            // Only the keys of changed entries are passed, e.g. a change to two leaders passes
            // those two keys, not the whole leader set loaded at login.
            var leaderStatuses = msg.Changes.Keys.ToList();
            reddotModule.UpdateLeaderIndicatorStatus(leaderStatuses);
        }
        
        [Handler("update_story")]
        void OnUpdateStory(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            var storyStatuses = msg.Changes.Keys.ToList();
            // Only story keys starting with "special" matter. A key such as "special_2" triggers
            // both recomputes, while any other story change is ignored.
            if (storyStatuses.Exists(x => x.StartsWith("special")))
            {
                reddotModule.UpdateCollectionIndicatorStatus();
                reddotModule.UpdateSpecialOpsIndicatorStatus();
            }
        }
        
        [Handler("update_dailyMission")]
        void OnUpdateDailyMission(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            // Runs the same six recomputes as login seeding, in the same order; mail is left to
            // update_mail.
            reddotModule.UpdateDailyMissionIndicator();
            reddotModule.UpdateTrialIndicatorStatus();
            reddotModule.UpdateChallengeIndicatorStatus();
            reddotModule.UpdateArenaIndicatorStatus();
            reddotModule.UpdateSpecialOpsIndicatorStatus();
            reddotModule.UpdateDailyStageIndicatorStatus();
        }
        
        [Handler("update_quest")]
        void OnUpdateQuest(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            reddotModule.UpdateEventQuestIndicatorStatus();
            new ReddotMessage.SetEventQuestReddotCall().Dispatch();
        }
        
        [Handler("update_eventStageRecord")]
        void OnUpdateEventStageRecord(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            reddotModule.UpdateEventStageIndicatorStatus();
        }
        
        [Handler("update_mail")]
        void OnUpdateMail(ServerDataModule.TableUpdated msg)
        {
            if (!reddotModule.IsInit)
                return;
            
            reddotModule.UpdateMailIndicatorStatus();
        }

        [Handler]
        void OnHandle(ReddotMessage.UpdateNoticeIndicatrStatus msg)
        {
            if (!reddotModule.IsInit)
                return;

            // Does not touch the Notice flag in ContentStatus. It stores true under a key built
            // from NoticeIndicatorKey and the card-renewal end time as text, so a different
            // EndTime gives a different key and a value saved for one end time is not reused for
            // another.
            var endTime = CardRenewalDataRepository.EndTime;
            var key = reddotModule.CreateIndicatorKey(reddotModule.NoticeIndicatorKey, endTime.ToString());
            playerPrefsModule.SaveBoolIfChanged_Reddot(key, true);
        }
        #endregion
    }
}
