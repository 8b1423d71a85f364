/*
 * Represents one row of a string-keyed document table that holds a single integer value, and
 * connects it to the table machinery through IRow. A loader calls BuildFrom_INTERNAL, which
 * records the document and row ids and then fills the fields from a FieldListReader.
 * ExportFieldList_INTERNAL writes the fields back in the positional order that GetFieldInfo
 * describes. Edits are reported through the accessor attached by RegisterTableAccessor_INTERNAL.
 */
using System;
using DrasaBex;
namespace ClientMV.Protocol
{
	public class AchievementRecordRow : IDocumentRow<string>
	{
		public int value;
		public string name;
		private ITableAccessorForRow<AchievementRecordRow> accessor;
		/// <summary>
		/// -1 marks a row not yet added to a document, and the DocId and RowId getters assert
		/// against it.
		/// </summary>
		private long docId = -1;
		private long rowId = long.MinValue;
		public AchievementRecordRow()
		{
		}
		public AchievementRecordRow(string name, int value)
		{
			this.name = name;
			this.value = value;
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
				// The name field is the table key and is read live, so a later change to name
				// shows up here.
				return name;
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for this row type.
			this.accessor = (ITableAccessorForRow<AchievementRecordRow>)accessor;
		}
		/// <summary>
		/// Without a registered accessor the row is not tied to a transaction, so this throws
		/// InvalidOperationException; otherwise the reason is passed on together with the row.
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
			name = key;
			// With a null reader only the key is applied and value keeps its current value, which
			// is 0 on a fresh row.
			if (reader != null)
			{
				value = reader.GetStructOrThrow<int>(0);
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			return new object[1] { value };
		}
		/// <summary>
		/// Builds a detached row for reading log entries: rowId is set, but docId stays -1 and no
		/// accessor is attached, so MarkAsChanged and Delete throw on it.
		/// </summary>
		public static AchievementRecordRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			AchievementRecordRow achievementRecordRow = new AchievementRecordRow();
			achievementRecordRow.rowId = rowId;
			achievementRecordRow.BuildFieldFrom_INTERNAL(key, reader);
			return achievementRecordRow;
		}
		/// <summary>
		/// Index 0 describes value, the same position used by the reader and by
		/// ExportFieldList_INTERNAL; any other index throws ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("value", typeof(int));
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
