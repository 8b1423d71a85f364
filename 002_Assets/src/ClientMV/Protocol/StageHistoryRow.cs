/*
 * Holds three boolean star flags for a stage as a row keyed by the stage id string.
 * BuildFrom_INTERNAL registers the document and row ids, copies the key into stageId, and reads
 * star1 to star3 from positions 0 to 2 of a FieldListReader. ExportFieldList_INTERNAL writes the
 * same three flags in that order, and GetFieldInfo names each position. Updates and removal go
 * through the accessor set by RegisterTableAccessor_INTERNAL.
 */
using System;
using DrasaBex;
namespace ClientMV.Protocol
{
	public class StageHistoryRow : IDocumentRow<string>
	{
		public bool star1;
		public bool star2;
		public bool star3;
		/// <summary>
		/// stageId is the table key. It is passed first to the constructor but is not one of the
		/// exported fields.
		/// </summary>
		public string stageId;
		private ITableAccessorForRow<StageHistoryRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		public StageHistoryRow()
		{
		}
		public StageHistoryRow(string stageId, bool star1, bool star2, bool star3)
		{
			this.stageId = stageId;
			this.star1 = star1;
			this.star2 = star2;
			this.star3 = star3;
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
				return stageId;
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for StageHistoryRow.
			this.accessor = (ITableAccessorForRow<StageHistoryRow>)accessor;
		}
		/// <summary>
		/// Throws InvalidOperationException when no accessor is attached; otherwise the row and its
		/// reason go to the accessor.
		/// </summary>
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
			Assert.IsTrue(docId > 0);
			this.docId = docId;
			this.rowId = rowId;
		}
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			stageId = key;
			// A null reader sets only stageId and leaves the flags at their current values, which
			// are false on a new row.
			if (reader != null)
			{
				// Each flag is read with GetStructOrThrow and no default, in slot order 0, 1, 2.
				star1 = reader.GetStructOrThrow<bool>(0);
				star2 = reader.GetStructOrThrow<bool>(1);
				star3 = reader.GetStructOrThrow<bool>(2);
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Example: a row with only star1 and star2 set exports { true, true, false }.
			return new object[3] { star1, star2, star3 };
		}
		/// <summary>
		/// Creates a detached log copy: rowId is set, but docId stays -1 and no accessor is
		/// attached.
		/// </summary>
		public static StageHistoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			StageHistoryRow stageHistoryRow = new StageHistoryRow();
			stageHistoryRow.rowId = rowId;
			stageHistoryRow.BuildFieldFrom_INTERNAL(key, reader);
			return stageHistoryRow;
		}
		/// <summary>
		/// Indices 0 to 2 correspond to star1 through star3; any other index throws
		/// ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("star1", typeof(bool));
			case 1:
				return new DBFieldInfo("star2", typeof(bool));
			case 2:
				return new DBFieldInfo("star3", typeof(bool));
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
