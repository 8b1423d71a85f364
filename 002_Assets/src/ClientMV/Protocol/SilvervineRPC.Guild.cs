/*
 * Exposes the Guild service operations as methods on a lazily created GuildHandler. Each method is
 * a one-line wrapper: it builds the matching Guild_*.Arg from its parameters and calls SendAsync
 * with "Guild" and the operation name, passing the callback and errorCallback through. The calls
 * cover search, join requests and their answers, member management, guild settings and state
 * syncing. No state is kept between calls beyond the cached handler and its connection.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private GuildHandler guildHandler;

		public GuildHandler Guild
		{
			// The ?? assignment creates the handler once, so every Guild call shares the
			// connection captured at that first read.
			get { return guildHandler ?? (guildHandler = new GuildHandler(connection)); }
		}

		public class GuildHandler
		{
			private readonly ISilvervineConnection connection;

			public GuildHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// The keyword string goes into the Arg untouched; no trimming or empty-string handling
			/// happens here.
			/// </summary>
			public void SearchAsync(string keyword, Action<Guild_Search.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Search.Arg, Guild_Search.Ret>("Guild", "Search", new Guild_Search.Arg(keyword), callback, errorCallback);
			}

			public void SearchRecommendedAsync(Action<Guild_SearchRecommended.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_SearchRecommended.Arg, Guild_SearchRecommended.Ret>("Guild", "SearchRecommended", new Guild_SearchRecommended.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// Six settings go into Guild_Create.Arg in this order: name, emblemName, location,
			/// isPublic, minLimitLevel, maxLimitLevel. Both level bounds are forwarded as given;
			/// for example, 10 and 30 land in the Arg unchanged.
			/// </summary>
			public void CreateAsync(string name, string emblemName, string location, bool isPublic, int minLimitLevel, int maxLimitLevel, Action<Guild_Create.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Create.Arg, Guild_Create.Ret>("Guild", "Create", new Guild_Create.Arg(name, emblemName, location, isPublic, minLimitLevel, maxLimitLevel), callback, errorCallback);
			}

			/// <summary>
			/// The account string and comment go together in one Arg. CancelRequestJoin takes no
			/// arguments, so that request names no guild.
			/// </summary>
			public void RequestJoinAsync(string account, string comment, Action<Guild_RequestJoin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_RequestJoin.Arg, Guild_RequestJoin.Ret>("Guild", "RequestJoin", new Guild_RequestJoin.Arg(account, comment), callback, errorCallback);
			}

			public void CancelRequestJoinAsync(Action<Guild_CancelRequestJoin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_CancelRequestJoin.Arg, Guild_CancelRequestJoin.Ret>("Guild", "CancelRequestJoin", new Guild_CancelRequestJoin.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// AcceptJoin, RejectJoin, Kick and SetRank all address the member by a user name
			/// string.
			/// </summary>
			public void AcceptJoinAsync(string targetUserName, Action<Guild_AcceptJoin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_AcceptJoin.Arg, Guild_AcceptJoin.Ret>("Guild", "AcceptJoin", new Guild_AcceptJoin.Arg(targetUserName), callback, errorCallback);
			}

			public void RejectJoinAsync(string targetUserName, Action<Guild_RejectJoin.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_RejectJoin.Arg, Guild_RejectJoin.Ret>("Guild", "RejectJoin", new Guild_RejectJoin.Arg(targetUserName), callback, errorCallback);
			}

			public void KickAsync(string targetUserName, Action<Guild_Kick.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Kick.Arg, Guild_Kick.Ret>("Guild", "Kick", new Guild_Kick.Arg(targetUserName), callback, errorCallback);
			}

			public void GetMemberStatusListAsync(Action<Guild_GetMemberStatusList.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_GetMemberStatusList.Arg, Guild_GetMemberStatusList.Ret>("Guild", "GetMemberStatusList", new Guild_GetMemberStatusList.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// newRank is a GuildRank value placed in the Arg next to the member name.
			/// </summary>
			public void SetRankAsync(string targetUserName, GuildRank newRank, Action<Guild_SetRank.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_SetRank.Arg, Guild_SetRank.Ret>("Guild", "SetRank", new Guild_SetRank.Arg(targetUserName, newRank), callback, errorCallback);
			}

			public void SetNewLeaderAsync(string newLeaderName, Action<Guild_SetNewLeader.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_SetNewLeader.Arg, Guild_SetNewLeader.Ret>("Guild", "SetNewLeader", new Guild_SetNewLeader.Arg(newLeaderName), callback, errorCallback);
			}

			public void QuitAsync(Action<Guild_Quit.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Quit.Arg, Guild_Quit.Ret>("Guild", "Quit", new Guild_Quit.Arg(), callback, errorCallback);
			}

			public void DisbandAsync(Action<Guild_Disband.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Disband.Arg, Guild_Disband.Ret>("Guild", "Disband", new Guild_Disband.Arg(), callback, errorCallback);
			}

			public void RenameAsync(string newName, Action<Guild_Rename.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Rename.Arg, Guild_Rename.Ret>("Guild", "Rename", new Guild_Rename.Arg(newName), callback, errorCallback);
			}

			/// <summary>
			/// memberVersion is an int sent in Guild_Sync.Arg. The handler keeps no copy of it, so
			/// the caller must supply the version it holds.
			/// </summary>
			public void SyncAsync(int memberVersion, Action<Guild_Sync.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_Sync.Arg, Guild_Sync.Ret>("Guild", "Sync", new Guild_Sync.Arg(memberVersion), callback, errorCallback);
			}

			/// <summary>
			/// SetOption sends Create's settings except the name, plus a notice string; changing
			/// the name goes through RenameAsync instead.
			/// </summary>
			public void SetOptionAsync(string emblemName, string location, bool isPublic, int minLimitLevel, int maxLimitLevel, string notice, Action<Guild_SetOption.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_SetOption.Arg, Guild_SetOption.Ret>("Guild", "SetOption", new Guild_SetOption.Arg(emblemName, location, isPublic, minLimitLevel, maxLimitLevel, notice), callback, errorCallback);
			}

			/// <summary>
			/// SyncAccount sends an empty Arg; unlike Sync, it carries no version number.
			/// </summary>
			public void SyncAccountAsync(Action<Guild_SyncAccount.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Guild_SyncAccount.Arg, Guild_SyncAccount.Ret>("Guild", "SyncAccount", new Guild_SyncAccount.Arg(), callback, errorCallback);
			}
		}
	}
}
