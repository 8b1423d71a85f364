/*
 * Wraps the guild chat RPCs so that each call reports back through success and failure callbacks.
 * It also tracks two chat positions: the highest item index received in a reply, and the newest
 * index announced by the server. Replies that return chat items raise the read position, which is
 * also stored in player prefs. DonateCard and SyncCardAsync leave that position alone.
 * GuildChatMessage pushes move only the newest-index field.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ClientMV.ReddotIndicator;
using ClientMV.UI;

namespace ClientMV
{
    class GuildChatModule : Module
    {
        /// <summary>
        /// Within this class it only increases, through UpdateReadChatIndex, while LastChatIndex is
        /// overwritten by every server push.
        /// </summary>
        public long LastReadChatIndex;
        public long LastChatIndex;

        public void SendChatMessage(long lastIndex, string message, 
            System.Action<List<GuildChatItem>> success, 
            System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();

            // On success the highest Index among the returned items becomes the read position;
            // items 5, 9 and 7 give 9. An empty list leaves the position unchanged but is still
            // passed to success. Failures pass on only the error message.
            rpc.GuildChat.SendChatMessageAsync(lastIndex, message, ret =>
            {
                if (!ret.items.IsEmpty())
                {
                    UpdateReadChatIndex(ret.items.OrderByDescending(item => item.Index).First().Index);
                }

                success(ret.items);
            }, err => fail(err.msg));
        }

        public void ReadRecentChatItems(long? afterIndex, 
            System.Action<List<GuildChatItem>> success,
            System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.GuildChat.ReadRecentChatItemsAsync(afterIndex, ret =>
            {
                if (!ret.items.IsEmpty())
                {
                    UpdateReadChatIndex(ret.items.OrderByDescending(item => item.Index).First().Index);
                }

                success(ret.items);
            }, err => fail(err.msg));
        }

        public void ReadChatItems(long beforeIndex, System.Action<List<GuildChatItem>> success, System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.GuildChat.ReadChatItemsAsync(beforeIndex, ret =>
            {
                if (!ret.items.IsEmpty())
                {
                    UpdateReadChatIndex(ret.items.OrderByDescending(item => item.Index).First().Index);
                }

                success(ret.items);
            }, err => fail(err.msg));
        }
            
        public void ReadChatItem(long chatIndex, 
            System.Action<GuildChatItem> success,
            System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // Unlike the list reads, the single returned item's index is applied with no emptiness
            // check.
            rpc.GuildChat.ReadChatItemAsync(chatIndex, ret =>
            {
                UpdateReadChatIndex(ret.item.Index);
                success(ret.item);
            }, err => fail(err.msg));
        }

        public void RequestCard(long lastIndex, CardName cardName, 
            System.Action<List<GuildChatItem>> success,
            System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.GuildChat.RequestCardAsync(lastIndex, cardName, ret =>
            {
                if (!ret.items.IsEmpty())
                {
                    UpdateReadChatIndex(ret.items.OrderByDescending(item => item.Index).First().Index);
                }

                success(ret.items);
            }, err => fail(err.msg));
        }

        public void DonateCard(long lastIndex, long chatIndex, long targetUserId,
            System.Action<List<GuildChatItem>, List<MailRewardData>> success,
            System.Action<string> fail)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            // The reward list stays null when the reply has no parcel output, so success handlers
            // must accept null. This call does not move the read position.
            rpc.GuildChat.DonateCardAsync(lastIndex, chatIndex, targetUserId, ret =>
            {
                List<MailRewardData> data = null;

                if (ret.parcelOutput != null)
                {
                    data = new List<MailRewardData>();
                    data.AddRange(MailParser.Parse(ret.parcelOutput.Data));
                }

                success(ret.items, data);
            }, err => fail(err.msg));
        }

        public void SyncCardAsync(System.Action success, System.Action<string> fail)
        {
            RPCModule rpc = Melvezo.GameSystem.FindModule<RPCModule>();
            // The reply body is discarded; success only signals that the call completed.
            rpc.GuildChat.SyncCardAsync(ret =>
            {
                success();
            }, err =>
            {
                fail(err.msg);
            });
        }

        /// <summary>
        /// Indexes at or below the current one are ignored, so replies that arrive out of order
        /// cannot lower it. The new value is written under guild_last_chat_id as an int, and the
        /// prefs are saved only when SetIntWithoutSave returns true.
        /// </summary>
        void UpdateReadChatIndex(long readChatIndex)
        {
            if (LastReadChatIndex < readChatIndex)
            {
                LastReadChatIndex = readChatIndex;

                var playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
                if (playerPrefsModule.SetIntWithoutSave("guild_last_chat_id", (int)LastReadChatIndex))
                {
                    playerPrefsModule.Save();
                }
            }
        }

        public void UpdateNewChatIndex(long newChatIndex)
        {
            LastChatIndex = newChatIndex;
        }

        /// <summary>
        /// Server push for a new chat message. It overwrites LastChatIndex with the pushed index
        /// whether or not that index is larger.
        /// </summary>
        [Handler]
        void OnHandler(GuildChatMessage msg)
        {
            UpdateNewChatIndex(msg.ChatIndex);
        }
    }
}
