using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	/// <summary>
	/// 친구: 신청/취소/수락/거절/삭제는 서버의 Friend 호출이고, 목록은 유저 문서의 Friend(친구)와 FriendRequest(신청) 테이블입니다.
	/// FriendRequest 의 status 는 받은 신청이 "invited", 보낸 신청이 "inviting" 입니다 (받은 신청의 인박스 메시지가 "invited").
	/// 서버의 답의 userPatch 는 연결이 이미 반영하므로 성공 콜백이 불릴 때 목록은 바뀌어 있습니다.
	/// </summary>
	public class FriendModule : Module
	{
		public const string ReceivedStatus = "invited";
		public const string SentStatus = "inviting";

		[Injection] private ServerDataModule serverDataModule = null;

		public void SendFriendRequest(string friendName, Action<bool> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.InviteFriendAsync(friendName, ret => success.Invoke(true), err => fail.Invoke(err.msg));
		}

		public void CancelFriendRequest(string friendName, Action<bool> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.CancelInviteFriendAsync(friendName, ret => success.Invoke(true), err => fail.Invoke(err.msg));
		}

		public void AcceptFriendRequest(string friendName, Action<bool> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.AcceptFriendAsync(friendName, ret => success.Invoke(true), err => fail.Invoke(err.msg));
		}

		public void RejectFriendRequest(string friendName, Action<bool> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.RejectFriendAsync(friendName, ret => success.Invoke(true), err => fail.Invoke(err.msg));
		}

		public void DeleteFriend(string friendName, Action<bool> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.DeleteFriendAsync(friendName, ret => success.Invoke(true), err => fail.Invoke(err.msg));
		}

		/// <summary> 친구와 신청한/받은 유저의 정보 (유저 ID → UserCacheItem) </summary>
		public void FriendSync(Action<Dictionary<long, UserCacheItem>> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.SyncAsync(ret => success.Invoke(ret.userCaches), err => fail.Invoke(err.msg));
		}

		/// <summary> 접속 중인 친구 </summary>
		public void GetOnlineFriendListAsync(Action<List<OnlineFriend>> success, Action<string> fail)
		{
			GameSystem.FindModule<RPCModule>().Friend.GetOnlineFriendListAsync(ret => success.Invoke(ret.result), err => fail.Invoke(err.msg));
		}

		/// <summary> 추천 친구의 이름 (count 명까지) </summary>
		public void PullRecommendFriendList(int count, Action<List<string>> success)
		{
			// the protocol has no recommendation call: no name to recommend
			success.Invoke(new List<string>());
		}

		public List<FriendRow> PullFriendList()
		{
			return serverDataModule.User.Friend.ReadAll();
		}

		/// <summary> 받은 친구 신청 </summary>
		public List<FriendRequestRow> PullFriendRequestList()
		{
			return serverDataModule.User.FriendRequest.ReadAll().Where(row => row.status == ReceivedStatus).ToList();
		}

		/// <summary> 보낸 친구 신청 </summary>
		public List<FriendRequestRow> PullSendRequestList()
		{
			return serverDataModule.User.FriendRequest.ReadAll().Where(row => row.status == SentStatus).ToList();
		}

		[Handler]
		private bool OnQuery(HasFriendRequestQuery query)
		{
			if (serverDataModule.User == null)
				return false;
			query.HasFriendRequest = PullFriendRequestList().Count > 0;
			return true;
		}
	}
}
