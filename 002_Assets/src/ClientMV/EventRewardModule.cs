/*
 * Completes event quests on the server in response to two request messages and shows the rewards
 * they grant. The group handler completes the quest by the news item's link target, and the single
 * handler completes it by quest name. On success, both handlers take the rewards stored under one
 * shared key from the mail module, open the reward modal, clear the matching alert key and
 * dispatch a success result. On failure, they log the error, show a dialogue for the two
 * invalid-quest codes and dispatch a failed result.
 */
using System;
using Melvezo;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using static ClientMV.Data.DB;

namespace ClientMV
{
    public class EventRewardModule : Module
    {
        [Injection]
        MailModule mailModule = null;

        /// <summary>
        /// Shared key that both handlers use to take granted rewards out of the mail module and to
        /// tag the reward modal.
        /// </summary>
        const string REWARD_KEY = "EVENT_QUEST_REWARD";

        public class ReceiveGroupReward : MessageBase
        {
            public EventNewsItem EventNewsItem = default;
        }

        public class ReceiveReward : MessageBase
        {
            public EventNewsItem EventNewsItem = default;
            public string QuestName = default;
            public Action OnPopupClose = default;
        }

        public class GroupRewardReceived : SuccessMessageBase
        {
        }

        public class RewardReceived : SuccessMessageBase
        {
            public EventNewsItem EventNewsItem;

            public RewardReceived(EventNewsItem eventNewsItem)
            {
                EventNewsItem = eventNewsItem;
            }
        }

        [Handler]
        void Handler(ReceiveGroupReward msg)
        {
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>().Quest;
            rpc.CompleteQuestEventAsync(msg.EventNewsItem.LinkTarget, (result) => {
                // Rewards are taken only inside the success callback, after the server has
                // confirmed completion.
                var rewards = mailModule.PopRewards(REWARD_KEY);
                new ModalModule.OpenMailRewardCall()
                {
                    RewardKey = REWARD_KEY,
                    RewardDataList = rewards
                }.Dispatch();

                // The alert key is the same link target that was sent to the server, so the alert
                // for this event is cleared.
                new AlertGoalModule.DeleteKeyCall(msg.EventNewsItem.LinkTarget).Dispatch();

                new GroupRewardReceived().DispatchResult();
            }, (err) => {
                Trace.Error("CompleteQuestAsync is Failed" + err.msg);
                ShowError(err.msg);
                new GroupRewardReceived().DispatchResult(false);
            });
        }

        [Handler]
        void Handler(ReceiveReward msg)
        {
            var rpc = GameSystem.FindModule<SELRINOR.Network.RPCModule>().Quest;
            rpc.CompleteQuestAsync(msg.QuestName, (result) => {
                var rewards = mailModule.PopRewards(REWARD_KEY);
                new ModalModule.OpenMailRewardCall()
                {
                    RewardKey = REWARD_KEY,
                    RewardDataList = rewards,
                    OnCloseAction = msg.OnPopupClose,
                }.Dispatch();

                new AlertGoalModule.DeleteKeyCall(msg.QuestName).Dispatch();

                // Carries the news item back so that result listeners can tell which entry was
                // rewarded.
                new RewardReceived(msg.EventNewsItem).DispatchResult();
            }, (err) => {
                Trace.Error("CompleteQuestAsync is Failed" + err.msg);
                ShowError(err.msg);
                new RewardReceived(msg.EventNewsItem).DispatchResult(false);
            });
        }

        private void ShowError(string error)
        {
            // Only these two codes lead to a dialogue for the player; every other error is only
            // logged by the calling handler.
            if (error == "INVALID_QUEST" || error == "INVALID_QUEST_EVENT")
            {
                // The UI history is popped before a localized dialogue reports that the event time
                // is invalid.
                GameSystem.Dispatch(new UIHistoryModule.PopHistory());
                new ModalModule.OpenDialogueMessage
                {
                    Description = LocalizationDataRepository.TranslateText("Text/EventMode/Popup/Error/INVALID_TIME"),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                }.Dispatch();
            }
        }
    }
}
