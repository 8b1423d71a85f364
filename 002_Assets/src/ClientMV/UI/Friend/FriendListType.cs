/*
 * Friend list tabs: friends, received requests, sent requests, and recommendations.
 */
namespace ClientMV.UI.Friend
{
    public enum FriendListType
    {
        Friend,
        Received,
        Send,
        Recommend
    }

}
