/*
 * Query whose reply field, marked QueryReply, carries a true/false friend-request flag.
 */
using Melvezo;

namespace ClientMV
{
  public class HasFriendRequestQuery : QueryBase
  {
    public HasFriendRequestQuery()
    {
    }

    [QueryReply]public bool HasFriendRequest;
  }
}
