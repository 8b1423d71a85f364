/*
 * Holds one friend-list row's state: its tab, the cached user profile, the online record if there
 * is one, and whether the row is a user, AI or test entry.
 */
using EvtaRel.Data;
using Sirenix.OdinInspector;
using Newtonsoft.Json;
using ClientMV.Data;

namespace ClientMV.UI.Friend
{
    public class FriendScrollData : IScrollItemData
    {
        public FriendListType FriendTab;
        public ClientMV.Protocol.UserCacheItem UserCache;
        public ClientMV.Protocol.OnlineFriend OnlineFriend;
        public FriendType FriendType;
    }
}
