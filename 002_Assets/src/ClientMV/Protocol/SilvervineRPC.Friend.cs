/*
 * Wraps the Friend service. The Friend property builds one FriendHandler over the shared
 * connection on first access. Invite, cancel-invite and delete take the other user's name as
 * targetUserName, while accept and reject take it as invitingUserName. Sync and
 * GetOnlineFriendList send an empty Arg. In every case the method only builds the Friend_*.Arg and
 * forwards it to SendAsync with the "Friend" service name.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private FriendHandler friendHandler;

		public FriendHandler Friend
		{
			// Lazily creates the handler and keeps it in friendHandler for all later reads.
			get { return friendHandler ?? (friendHandler = new FriendHandler(connection)); }
		}

		public class FriendHandler
		{
			private readonly ISilvervineConnection connection;

			public FriendHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Users are addressed by name strings here, unlike the FriendPVP calls, which take
			/// long user ids.
			/// </summary>
			public void InviteFriendAsync(string targetUserName, Action<Friend_InviteFriend.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_InviteFriend.Arg, Friend_InviteFriend.Ret>("Friend", "InviteFriend", new Friend_InviteFriend.Arg(targetUserName), callback, errorCallback);
			}

			public void CancelInviteFriendAsync(string targetUserName, Action<Friend_CancelInviteFriend.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_CancelInviteFriend.Arg, Friend_CancelInviteFriend.Ret>("Friend", "CancelInviteFriend", new Friend_CancelInviteFriend.Arg(targetUserName), callback, errorCallback);
			}

			/// <summary>
			/// Accept and reject name the user who sent the invitation, the reverse of
			/// InviteFriend, which names the target.
			/// </summary>
			public void AcceptFriendAsync(string invitingUserName, Action<Friend_AcceptFriend.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_AcceptFriend.Arg, Friend_AcceptFriend.Ret>("Friend", "AcceptFriend", new Friend_AcceptFriend.Arg(invitingUserName), callback, errorCallback);
			}

			public void RejectFriendAsync(string invitingUserName, Action<Friend_RejectFriend.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_RejectFriend.Arg, Friend_RejectFriend.Ret>("Friend", "RejectFriend", new Friend_RejectFriend.Arg(invitingUserName), callback, errorCallback);
			}

			public void DeleteFriendAsync(string targetUserName, Action<Friend_DeleteFriend.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_DeleteFriend.Arg, Friend_DeleteFriend.Ret>("Friend", "DeleteFriend", new Friend_DeleteFriend.Arg(targetUserName), callback, errorCallback);
			}

			/// <summary>
			/// Sync and GetOnlineFriendList carry no parameters, so a new empty Arg is built on
			/// every call.
			/// </summary>
			public void SyncAsync(Action<Friend_Sync.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_Sync.Arg, Friend_Sync.Ret>("Friend", "Sync", new Friend_Sync.Arg(), callback, errorCallback);
			}

			public void GetOnlineFriendListAsync(Action<Friend_GetOnlineFriendList.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Friend_GetOnlineFriendList.Arg, Friend_GetOnlineFriendList.Ret>("Friend", "GetOnlineFriendList", new Friend_GetOnlineFriendList.Arg(), callback, errorCallback);
			}
		}
	}
}
