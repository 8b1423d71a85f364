/*
 * Holds the user's replicated server document and turns its changes into game messages. Resync and
 * patch messages update the document; a change handler on each table records the changed row keys
 * in a collector, grouped by message filter name. After each patch or resync, a DataChanged
 * message goes out first, then one TableUpdated message per filter, and the collector is cleared.
 * Initialize has to run before patches arrive, because patching reads User directly.
 */
using System;
using Melvezo;
using System.Collections.Generic;
using ClientMV.Protocol;
using DrasaBex;
using DrasaBex.Client;
using ClientMV;
using System.Linq;
using EvtaRel;

namespace SELRINOR.Network
{
	internal class ServerDataModule : Module, IDatabaseReplicationClientCallback
	{
		/// <summary>
		/// One message instance is reused for every dispatch; its fields are overwritten each time.
		/// </summary>
		private readonly DataChanged changedMsg = new DataChanged();
		private readonly ChangedTableCollector collector = new ChangedTableCollector();

		public ServerDataModule()
		{
			InitStatic();
		}

		public static ServerDataModule GetInstance()
		{
			return GameSystem.FindModule<ServerDataModule>();
		}

		public UserDocument User { get; private set; }

		public long UserId
		{
			get
			{
				// Returns 0 when there is no document or no account row yet; the other account
				// properties fall back in the same way to an empty string or null.
				return User == null || User.Account.TryRead() == null ? 0L : User.Account.TryRead().userId; // a new user has no account yet
			}
		}

		public string UserName
		{
			get
			{
				return User == null || User.Account.TryRead() == null ? string.Empty : User.Account.TryRead().userName; // a new user has no account yet
			}
		}

		public string ProfileImage
		{
			get
			{
				return User == null || User.Account.TryRead() == null ? string.Empty : User.Account.TryRead().profileImage; // a new user has no account yet
			}
		}

		public TitleName TitleName
		{
			get
			{
				return User == null || User.Account.TryRead() == null ? null : User.Account.TryRead().title; // a new user has no account yet
			}
		}

		public void Initialize(long docId, List<DocumentTableResync> resyncList)
		{
			// Handlers are attached before the first resync, so rows loaded by that resync are
			// recorded in the collector too.
			User = new UserDocument(docId, this);
			InitChangedTableHandler(User);
			ResyncDocumentTable(resyncList);
		}

		public void InitChangedTableHandler(UserDocument user)
		{
			user.Account.SetChangeHandler(MakeTableChangeHandler<AccountRow>("update_account"));
			user.LevelAndExp.SetChangeHandler(MakeTableChangeHandler<LevelAndExpRow>("update_levelAndExp"));
			user.Money.SetChangeHandler(MakeTableChangeHandler<MoneyRow>("update_money"));
			user.Card.SetChangeHandler(MakeTableChangeHandler<CardRow>("update_card"));
			user.Leader.SetChangeHandler(MakeTableChangeHandler<LeaderRow>("update_leader"));
			user.Title.SetChangeHandler(MakeTableChangeHandler<TitleRow>("update_title"));

			user.Stage.SetChangeHandler(MakeTableChangeHandler<StageRow>("update_story"));

			user.DailyMission.SetChangeHandler(MakeTableChangeHandler<DailyMissionRow>("update_dailyMission"));
			user.Quest.SetChangeHandler(MakeTableChangeHandler<QuestRow>("update_quest"));

			// Only the progress reward table sends the previous row's fields with its changes.
			user.ProgressRewardRow.SetChangeHandler(MakeTableChangeHandler<ProgressRewardRow>("update_progressReward", true));
			user.EventStageRecord.SetChangeHandler(MakeTableChangeHandler<EventStageRecordRow>("update_eventStageRecord"));

			user.Mail.SetChangeHandler(MakeTableChangeHandler<MailRow>("update_mail"));


		}

		[Handler]
		private void OnDocumentResync(ClientMV.Connect.DocumentResyncReceived msg)
		{
			// A missing document or a different document ID rebuilds everything; the same ID
			// resyncs tables in place.
			if (User == null || User.DocId != msg.DocId)
				Initialize(msg.DocId, msg.Tables);
			else
				ResyncDocumentTable(msg.Tables);
		}

		[Handler]
		private void OnDocumentPatch(ClientMV.Connect.DocumentPatchReceived msg)
		{
			PatchDocument(msg.Patch);
		}

		public void PatchDocument(DocumentPatch docPatch)
		{
			// A null patch is ignored, and nothing is dispatched.
			if (docPatch == null)
				return;
			User.ApplyPatch(docPatch);
			DispatchChangedMessage();
			collector.DispatchChangeTable();
		}

		/// <summary>
		/// RPC 답의 userPatch 를 반영하려는 호출자를 위한 것입니다. SilvervineConnection 이 답을 콜백에 넘기기 전에
		/// userPatch 를 DocumentPatchReceived 로 이미 반영했으므로(PatchDocument) 같은 패치를 다시 적용하지 않습니다.
		/// </summary>
		public void ApplyPatch(DocumentPatch docPatch)
		{
		}

		public void ResyncDocumentTable(List<DocumentTableResync> resyncList)
		{
			// A resync that arrives before a document exists is dropped; the next DocumentResync
			// creates one through Initialize.
			if (User == null || resyncList == null)
				return;
			User.ApplyResync(resyncList);
			DispatchChangedMessage();
			collector.DispatchChangeTable();
		}

		public void ResyncDocumentTable(DocumentTableResync resync)
		{
			if (resync == null)
				return;
			// Wraps the single resync in a list so it takes the same dispatch path as a batch.
			List<DocumentTableResync> resyncList = new List<DocumentTableResync>();
			resyncList.Add(resync);

			ResyncDocumentTable(resyncList);
		}

		public void Reset()
		{
			// Clearing User makes the next DocumentResync call Initialize.
			User = null;

			InitStatic();
		}

		public void AssertFail(string message) { }

		//여기서 update시 Dispatch하는 함수만듬(인자로 Name을받아 Dictionary형태로 이벤트별 Obj[]이 저장하고 있다가

		//모두 수렴하면 추가됨
		private OnTableChange<T> MakeTableChangeHandler<T>(string messageFilter, bool includeBeforeData = false) where T : IRow
		{
			// For a new row (before is null) the key comes from after; otherwise it comes from
			// before. For example, adding a card marks "update_card" with the new key and null
			// data; updating a progress reward row marks its key with the old field values.
			return (before, after) =>
			{
				if (before == null && after == null)
					return;
				string key = default(String);
				if (before == null)
					key = after.Key_INTERNAL;
				else
					key = before.Key_INTERNAL;
				if (before != null)
				{
					object[] t = null;
					if(includeBeforeData)
						t = (object[])before.ExportFieldList_INTERNAL();
					collector.AddMark(messageFilter, key,t);
				}
				else
				{
					collector.AddMark(messageFilter, key);
				}
			};
		}

		public static void InitStatic()
		{
			EnumImpl<GuildRank>.Init();
			EnumImpl<MoneyType>.Init();
			EnumImpl<SeasonPhase>.Init();
			EnumImpl<AttendanceRewardType>.Init();
			EnumImpl<QuestType>.Init();
			EnumImpl<CardRarity>.Init();
			EnumImpl<DeckType>.Init();
			EnumImpl<StageType>.Init();
		}

		private void DispatchChangedMessage()
		{
			this.changedMsg.User = User;

			this.changedMsg.UserId = UserId;
			this.changedMsg.UserName = UserName;

			this.changedMsg.Dispatch();
		}


		/// <summary>
		/// Sent after every patch or resync with the current document and account identity.
		/// </summary>
		public class DataChanged : MessageBase
		{
			public UserDocument User;
			public long UserId;
			public string UserName;
		}


		public class TableUpdated : MessageBase
		{
			/// <summary>
			/// Maps each changed row key to the previous field values, or to null when those were
			/// not captured.
			/// </summary>
			public Dictionary<string, object[]> Changes;
		}

		public class ChangedTableCollector
		{
			private TableUpdated tableUpdatedMessage = new TableUpdated();

			/// <summary>
			/// Filter name, then row key, then the optional previous field values.
			/// </summary>
			private Dictionary<string,Dictionary<string, object[]>> changedTable = new Dictionary<string,Dictionary<string, object[]>>();

			public ChangedTableCollector()
			{
				Reset();
			}

			public void Reset()
			{
				changedTable.Clear();
			}


			public void AddMark(string filterName,string key, object[] data = null)
			{
				// The first mark for a filter creates its inner map even when the key is empty, so
				// that filter is still dispatched later with an empty Changes map.
				if (changedTable.ContainsKey(filterName))
				{
					if (!key.IsNullOrEmpty())
					{
						//기존에 있을 경우 갱신함
						changedTable[filterName].AddOrUpdate(key, data);
					}
				}
				else
				{
					Dictionary<string, object[]> dic = new Dictionary<string, object[]>();
					changedTable.Add(filterName, dic);
					if (!key.IsNullOrEmpty())
					{
						dic.Add(key, data);
					}
				}
			}

			/// <summary>
			/// Sends one TableUpdated for each filter, using the filter name as the dispatch key;
			/// the same message object is reused and points at the collector's inner map.
			/// </summary>
			public void DispatchChangeTable()
			{
				if (this.changedTable.Count == 0)
				{
					return;
				}
				foreach (var item in this.changedTable)
				{
					var k = item.Key;
					var v = item.Value;

					if (v != null && v.Any())
					{
						tableUpdatedMessage.Changes = v;
					}
					else
						tableUpdatedMessage.Changes = new Dictionary<string, object[]>();
					this.tableUpdatedMessage.Dispatch(k);
				}
				// Cleared after dispatch so the next patch or resync starts from an empty set.
				Reset();
			}
		}
	}
}
