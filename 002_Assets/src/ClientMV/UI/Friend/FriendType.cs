/*
 * Kind of friend entry: real user, AI, or test account.
 */
namespace ClientMV.UI.Friend
{
    public enum FriendType
    {
        User,
        Ai,
        Test,
    }
}
