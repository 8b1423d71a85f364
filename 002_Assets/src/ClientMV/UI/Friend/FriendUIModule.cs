/*
 * Turns friend-screen messages into calls on FriendModule and DuelRequestModule, and answers with
 * FriendList and follow-up messages. The tab last asked for is kept in recentlyType, so
 * RefreshList re-syncs that same tab. RefreshList is dispatched after a successful send, cancel,
 * accept, reject or delete. The Friend, Received and Send tabs sync user caches from the server
 * and are built in id order. The Friend tab also merges online status and may add AI and test
 * entries, while the Recommend tab takes a separate path. StartAIPractice opens a deck picker
 * whose selection starts a PVE duel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using DuelType = EvtaRel.Duel.DuelType;
using Melvezo;
using DG.Tweening;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace ClientMV.UI.Friend
{
    using static ClientMV.Data.DB;
    public class FriendUIModule : Module
    {
        /// <summary>
        /// These nested message types are this module's interface: requests handled below, plus the
        /// FriendList, FindedFriendList, SendFriendRequestComplete and UpdateFriendReddotIndicaotr
        /// messages it dispatches back.
        /// </summary>
        public class RequestFriendList : MessageBase { public FriendListType FriendListType; }
        public class FriendList : MessageBase { public FriendListType CurrentType; public List<FriendScrollData> FriendScrollDataList; }
        public class RefreshList : MessageBase { }

        public class RequestSearchFriend : MessageBase { public string FriendName; }
        public class FindedFriendList : MessageBase { public List<UserCacheItem> UserCacheList; }

        public class SendFriendRequest : MessageBase { public string FriendName; }
        public class SendFriendRequestComplete : MessageBase { }
        public class CancelFriendRequest : MessageBase { public string FriendName; }
        public class AcceptFriendRequest : MessageBase { public string FriendName; }
        public class RejectFriendRequest : MessageBase { public string FriendName; }
        public class DeleteFriendRequest : MessageBase { public string FriendName; }
        public class FriendDuelRequest : MessageBase { public long UserID; }

        public class AiDuelRequest : MessageBase { public int stageId; }
        public class UpdateFriendReddotIndicaotr : MessageBase { }

        /// <summary>
        /// Fields marked Injection are filled by the module system; playerPrefsModule is still
        /// null-checked before it is used below.
        /// </summary>
        [Injection]
        private FriendModule friendModule;

        [Injection]
        private DuelRequestModule duelRequestModule;

        [Injection]
        private ReddotIndicatorModule indicatorModule;

        [Injection]
        private DeckModule deckModule;
        
        [Injection] 
        private PlayerPrefsModule playerPrefsModule;
        
        [Injection] 
        private UserLevelDataModule levelDataModule;

        /// <summary>
        /// Number of recommendations requested from PullRecommendFriendList.
        /// </summary>
        private int recommendCount = 10;
        /// <summary>
        /// Tab of the most recent RequestFriendList. RefreshList and SendFriendList read it at the
        /// moment they run, not the tab that a sync started with.
        /// </summary>
        private FriendListType recentlyType;

        [Handler]
        void Handler(RequestFriendList msg)
        {
            // The tab is stored before syncing so that later refreshes and list building use it.
            this.recentlyType = msg.FriendListType;
            FriendSync(recentlyType);
        }
        [Handler]
        void Handler(RefreshList msg)
        {   
            FriendSync(recentlyType);
        }

        [Handler]
        void Handler(RequestSearchFriend msg)
        {
            // Replies with an empty result list without contacting the server.
            var search = new FindedFriendList();
            search.UserCacheList = new List<UserCacheItem>();
            search.Dispatch();
        }

        [Handler]
        void Handler(SendFriendRequest msg)
        {
            // On success the confirmation dialogue, the completion notice and a list refresh are
            // dispatched in that order. On failure the error popup receives the
            // Text/Friend/Popup/Error/ path together with the reason.
            friendModule.SendFriendRequest(msg.FriendName,(success) =>
            {
                var openMsg = new ModalModule.OpenDialogueMessage();
                openMsg.Description = LocalizationDataRepository.TranslateText("Text/Friend/Popup/FriendRequest");
                openMsg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                openMsg.Dispatch();   
                
                new SendFriendRequestComplete().Dispatch();
                
                new RefreshList().Dispatch();   // Send에서 현재 탭을 갱신해줌
            }, (failReason) => {
                var modalMsg = new ModalModule.ShowErrorPopupMessage();
                modalMsg.LocalizePath = "Text/Friend/Popup/Error/";
                modalMsg.FailReason = failReason;
                modalMsg.Dispatch();
                Debug.Log($"친구 신청 실패, reason : {failReason}");
            });
        }
        
        [Handler]
        void Handler(CancelFriendRequest msg)
        {
            // Failures here and in the accept, reject and delete handlers are only logged, and the
            // list is refreshed only on success.
            friendModule.CancelFriendRequest(msg.FriendName, success =>
            {
                Debug.Log("친구 신청 취소 성공");
                new RefreshList().Dispatch();
            }, failReason =>
            {
                Debug.Log($"친구 신청 취소 실패, reason : {failReason}");
            });
        }

        [Handler]
        void Handler(AcceptFriendRequest msg)
        {
            friendModule.AcceptFriendRequest(msg.FriendName, isSuccess =>
            {
                Debug.Log($"친구 수락 성공");
                new RefreshList().Dispatch();
            }, failReason =>
            {
                Debug.Log($"친구 수락 실패, reason : {failReason}");
                
            });
        }
        
        [Handler]
        void Handler(RejectFriendRequest msg)
        {
            friendModule.RejectFriendRequest(msg.FriendName, isSuccess =>
            {
                Debug.Log($"수락 거절 성공");
                new RefreshList().Dispatch();
            }, failReason =>
            {
                Debug.Log($"수락 거절 실패, reason : {failReason}");
            });
        }
        
        [Handler]
        void Handler(DeleteFriendRequest msg)
        {
            // Deletion runs only from the confirm action, so dismissing the dialogue sends no
            // request.
            var dialogueMessage = new ModalModule.OpenDialogueMessage();
            dialogueMessage.Description = LocalizationDataRepository.TranslateText("Text/Friend/Popup/Question/Delete");
            dialogueMessage.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
            dialogueMessage.CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");
            dialogueMessage.OnConfirmAction = () =>
            {
                friendModule.DeleteFriend(msg.FriendName, isSuccess =>
                {
                    Debug.Log($"친구 삭제 성공");
                    new RefreshList().Dispatch();
                }, failReason =>
                {
                    Debug.Log($"친구 삭제 실패, reason : {failReason}");
                });   
            };
            dialogueMessage.Dispatch();
        }
        [Handler]
        void Handler(FriendDuelRequest msg)
        {
            // The duel request popup opens only after the request succeeds, and it carries the
            // same user id.
            duelRequestModule.SendDuelRequest(msg.UserID, isSuccess =>
            {
                var openMsg = new ModalModule.OpenDuelRequestPopup();
                openMsg.UserID = msg.UserID;
                openMsg.Dispatch();
            }, failReason =>
            {
                Debug.Log($"듀얼 신청 실패 Reason : {failReason}");
            });
        }
        
        [Handler]
        void Handler(AiDuelRequest msg)
        {
            StartAIPractice(msg.stageId);
        }

        /// <summary>
        /// Everything that starts the duel runs inside the deck picker's select callback. The
        /// Tapjoy placement below is dispatched right away, whether or not a deck is chosen later.
        /// </summary>
        public void StartAIPractice(int stageId)
        {
            var popup = new ModalModule.OpenDeckSelectPopup();
            popup.OnClickSelect = () =>
            {
                // For the tutorial practice stage only, the AIPractice red dot is cleared if it is
                // showing, and StartBattlePractices is set to Friend. A non-empty value under that
                // key later lets SendFriendList show the AI entry.
                if (stageId == JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID)
                {
                    if (indicatorModule.GetContentStatus(IndicatorData.AIPractice))
                    {
                        var updateBtnIndicator = new ReddotMessage.UpdateIndicatorMessage();
                        updateBtnIndicator.Type = IndicatorData.AIPractice;
                        updateBtnIndicator.IsIndicate = false;
                        updateBtnIndicator.Dispatch();
                    }
                    if (playerPrefsModule != null &&
                        playerPrefsModule.PlayerPrefsReady())
                    {
                        playerPrefsModule.SaveStringIfChanged("StartBattlePractices", "Friend");
                    }                    
                }
                // The current deck is copied to ScriptedDeckInfo first, then recorded as the
                // recent PVE deck, and then the duel for stageId is created.
                deckModule.ScriptedDeckInfo = deckModule.CurrentDeckInfo;
                RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, DuelType.PVE);
                DuelFactory.CreateDuel(stageId);
            };
            popup.Dispatch();

            var createTapjoyPlacement = new ToyModule.CreateTapjoyPlacement();
            createTapjoyPlacement.placementID = "EnterAISimulation";
            createTapjoyPlacement.Dispatch();
        }
        
        /// <summary>
        /// The three server-backed tabs share one sync, after which the red dot update is
        /// dispatched. Recommend goes to SendRecomendList, and any other value does nothing.
        /// </summary>
        void FriendSync(FriendListType type)
        {
            switch (type)
            {
                case FriendListType.Friend:
                case FriendListType.Received:
                case FriendListType.Send:
                    friendModule.FriendSync(syncUserCaches =>
                    {
                        // GetIDList is called inside the callback, after the sync has returned.
                        SendFriendList(syncUserCaches,GetIDList(type));
                        new UpdateFriendReddotIndicaotr().Dispatch();
                        
                    }, failReason =>
                    {
                        Debug.Log($"친구 정보 Sync 실패, reason : {failReason}");
                    });                 
                    break;
                case FriendListType.Recommend:
                    SendRecomendList();
                    break;
            }
        }

        /// <summary>
        /// Builds the entries in idList order and skips ids that have no cached user. Only the
        /// Friend tab waits on an extra online-status request. If that request fails, nothing is
        /// dispatched and the failure is only logged.
        /// </summary>
        void SendFriendList(Dictionary<long,UserCacheItem> userCaches,List<long> idList)
        {
            if (this.recentlyType == FriendListType.Friend)
            {
                friendModule.GetOnlineFriendListAsync(success =>
                {
                    List<FriendScrollData> friendList = new List<FriendScrollData>();
                    foreach (var id in idList)
                    {
                        if (userCaches.ContainsKey(id))
                        {
                            // OnlineFriend is the first online record with a matching userId, or
                            // the default value when the friend is not in the online list.
                            friendList.Add(new FriendScrollData
                            {
                                FriendTab = recentlyType,
                                UserCache = userCaches[id],
                                OnlineFriend = success.Find(value =>value.userId == id)
                            });
                        }
                    }

                    // With the ScenarioAiPractice feature off, an AI opponent entry is appended if
                    // the StartBattlePractices pref is non-empty or the last season's tier has an
                    // Index above 0. When there is no season data, tier 0 is looked up.
                    if (Melvezo.FeatureMatrix.Get("ScenarioAiPractice") == FeatureOption.Off)
                    {
                        bool overTierFour = false;
                        if (playerPrefsModule != null && playerPrefsModule.PlayerPrefsReady() &&
                            !playerPrefsModule.GetString("StartBattlePractices").IsNullOrEmpty())
                        {
                            overTierFour = true;
                        }
                        DuelRankingManagerModule duelRankingManagerModule = GameSystem.FindModule<DuelRankingManagerModule>();
                        var seasonData = duelRankingManagerModule.GetLastSeasonData();
                        PVPTierData lastTierData = seasonData == null ? DuelPVPTierDataRepository.Find(0) : DuelPVPTierDataRepository.Find(seasonData.tier);
                        if (lastTierData.Index > 0)
                        {
                            overTierFour = true;
                        }
                
                        if (overTierFour == true)
                        {
                            // The AI entry shows the player's level with a floor of 5: level 3
                            // gives 5, and level 12 stays 12.
                            int level = Mathf.Max(levelDataModule.Level, 5);
                            friendList.Add(new FriendScrollData
                            {
                                FriendTab = recentlyType,
                                FriendType = FriendType.Ai,
                                UserCache = new UserCacheItem(0, string.Empty, string.Empty, string.Empty, level, String.Empty, string.Empty, null, false, 
                                    String.Empty, null),
                            });
                        }
                    }

                    // A nonzero TestStageId in the config appends one more entry, labelled with
                    // that stage id, after any AI entry.
                    if (GameSystem.Config.Contain("TestStageId"))
                    {
                        int testStageId = GameSystem.Config.GetInt("TestStageId");
                        if (testStageId != 0)
                        {
                            friendList.Add(new FriendScrollData
                            {
                                FriendTab = recentlyType,
                                FriendType = FriendType.Test,
                                UserCache = new UserCacheItem(0, string.Empty, "테스트 스테이지 : " + testStageId, string.Empty, 5, String.Empty, string.Empty, null, false, 
                                    String.Empty, null),
                            });
                        }
                    }

                    // This dispatch happens inside the callback, so for the Friend tab the list
                    // arrives asynchronously.
                    new FriendList()
                    {
                        CurrentType = recentlyType,
                        FriendScrollDataList = friendList,
                    }.Dispatch();
                }, faill =>
                {
                    Debug.Log($"GetOnlineFriendListAsync 실패: {faill}");                    
                });                
            }
            else
            {
                // Received and Send tabs are built synchronously, with no online status and no
                // extra entries.
                List<FriendScrollData> friendList = new List<FriendScrollData>();
                foreach (var id in idList)
                {
                    if (userCaches.ContainsKey(id))
                    {
                        friendList.Add(new FriendScrollData
                        {
                            FriendTab = recentlyType,
                            UserCache = userCaches[id]
                        });
                    }
                }
                new FriendList()
                {
                    CurrentType = recentlyType,
                    FriendScrollDataList = friendList,
                }.Dispatch();
            }
            
        }

        /// <summary>
        /// Dispatches a FriendList with an empty entry list once the pull callback returns.
        /// </summary>
        void SendRecomendList()
        {
            friendModule.PullRecommendFriendList(recommendCount, (nameList) =>
            {
                List<FriendScrollData> friendList = new List<FriendScrollData>();
                new FriendList()
                {
                    CurrentType = recentlyType,
                    FriendScrollDataList = friendList,
                }.Dispatch();
            });
        }
        
        /// <summary>
        /// Collects user ids from the cached friend, received-request or sent-request list for the
        /// tab. Recommend and any other type give an empty list.
        /// </summary>
        public List<long> GetIDList(FriendListType type)
        {
            List<long> friendIDList = new List<long>();
            switch (type)
            {
                case FriendListType.Friend:
                    foreach (var friend in friendModule.PullFriendList())
                    {
                        friendIDList.Add(friend.userId);
                    }
                    break;
                case FriendListType.Received:
                    foreach (var receive in friendModule.PullFriendRequestList())
                    {
                        friendIDList.Add(receive.userId);
                    }
                    break;
                case FriendListType.Send:
                    foreach (var request in friendModule.PullSendRequestList())
                    {
                        friendIDList.Add(request.userId);
                    }
                    break;
            }
            return friendIDList;
        }
    }
}
