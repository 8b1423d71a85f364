/*
 * Holds the daily and total progress of one event stage as a row of a document table keyed by the
 * stage id string. BuildFrom_INTERNAL records the document and row ids, then reads five positional
 * fields from a FieldListReader. ExportFieldList_INTERNAL returns those fields in the same
 * positions that the reader uses and that GetFieldInfo names. The date is stored as its raw
 * integer and is rebuilt with FromRawValue on load. Changes must go through the accessor attached
 * by RegisterTableAccessor_INTERNAL.
 */
using System;
using DrasaBex;
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
namespace ClientMV.Protocol
{
	public class EventStageRecordRow : IDocumentRow<string>
	{
		public EpochDate<EpochDateBorder.BorderEventStage> today;
		public int todayProgress;
		public int todayLimit;
		public Nullable<long> stageUid;
		public int totalProgress;
		public string eventStageId;
		private ITableAccessorForRow<EventStageRecordRow> accessor;
		private long docId = -1;
		/// <summary>
		/// long.MinValue remains until RegisterToDocument_INTERNAL or CreateDummyFromLog assigns a
		/// row id.
		/// </summary>
		private long rowId = long.MinValue;
		public EventStageRecordRow()
		{
		}
		public EventStageRecordRow(string eventStageId, EpochDate<EpochDateBorder.BorderEventStage> today, int todayProgress, int todayLimit, Nullable<long> stageUid, int totalProgress)
		{
			this.eventStageId = eventStageId;
			this.today = today;
			this.todayProgress = todayProgress;
			this.todayLimit = todayLimit;
			this.stageUid = stageUid;
			this.totalProgress = totalProgress;
		}
		public long DocId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
				return this.docId;
			}
		}
		public long RowId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
				return this.rowId;
			}
		}
		public string Key_INTERNAL
		{
			get
			{
				return eventStageId;
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<EventStageRecordRow>)accessor;
		}
		public void MarkAsChanged(string changeReason)
		{
			if (accessor == null)
			{
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			}
			accessor.MarkAsChanged(this, changeReason);
		}
		public void Delete(string deleteReason)
		{
			if (accessor == null)
			{
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			}
			accessor.Delete(this, deleteReason);
		}
		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			// Registration only stores a positive docId, so the -1 that the getters check for
			// means the row has never been registered.
			Assert.IsTrue(docId > 0);
			this.docId = docId;
			this.rowId = rowId;
		}
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			eventStageId = key;
			if (reader != null)
			{
				// Slot 0 holds the date's raw int, the same value ExportFieldList_INTERNAL writes
				// from today.RawValue.
				today = EpochDate<EpochDateBorder.BorderEventStage>.FromRawValue(reader.GetStructOrThrow<int>(0));
				todayProgress = reader.GetStructOrThrow<int>(1);
				todayLimit = reader.GetStructOrThrow<int>(2);
				// Slot 3 is read as a nullable long, so stageUid can come back as null.
				stageUid = reader.GetNullableStruct<long>(3);
				// Slot 4 is read with 0 as its default, the same default that GetFieldInfo
				// declares for index 4.
				totalProgress = reader.GetStructOrDefault<int>(4, 0);
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// The order must match reader indices 0 to 4. A null stageUid is boxed to a null
			// reference.
			return new object[5]
			{
				today.RawValue,
				todayProgress,
				todayLimit,
				stageUid,
				totalProgress
			};
		}
		/// <summary>
		/// Creates a detached log copy: docId stays -1 and the accessor stays null, so this row
		/// cannot be changed or deleted.
		/// </summary>
		public static EventStageRecordRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			EventStageRecordRow eventStageRecordRow = new EventStageRecordRow();
			eventStageRecordRow.rowId = rowId;
			eventStageRecordRow.BuildFieldFrom_INTERNAL(key, reader);
			return eventStageRecordRow;
		}
		/// <summary>
		/// Indices 0 to 4 mirror the exported slots, and only totalProgress declares a default; any
		/// other index throws ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("today", typeof(EpochDate<EpochDateBorder.BorderEventStage>));
			case 1:
				return new DBFieldInfo("todayProgress", typeof(int));
			case 2:
				return new DBFieldInfo("todayLimit", typeof(int));
			case 3:
				return new DBFieldInfo("stageUid", typeof(Nullable<long>));
			case 4:
				return new DBFieldInfo("totalProgress", typeof(int), 0);
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
