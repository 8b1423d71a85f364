/*
 * Tracks a progress count and the last reward for a named entry as a row of a string-keyed
 * document table. The name serves as the key. BuildFrom_INTERNAL records the document and row ids,
 * sets name from the key, and reads progress and lastReward from positions 0 and 1 of a
 * FieldListReader. ExportFieldList_INTERNAL emits the two integers in that order, and GetFieldInfo
 * names them. Mutations are reported through the accessor set by RegisterTableAccessor_INTERNAL.
 */
using System;
using DrasaBex;
namespace ClientMV.Protocol
{
	public class ProgressRewardRow : IDocumentRow<string>
	{
		public int progress;
		public int lastReward;
		public string name;
		private ITableAccessorForRow<ProgressRewardRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		public ProgressRewardRow()
		{
		}
		/// <summary>
		/// Builds an unattached row; docId stays -1 until registration, so reading DocId or RowId
		/// before then trips their assertion.
		/// </summary>
		public ProgressRewardRow(string name, int progress, int lastReward)
		{
			this.name = name;
			this.progress = progress;
			this.lastReward = lastReward;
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
				return name;
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for ProgressRewardRow.
			this.accessor = (ITableAccessorForRow<ProgressRewardRow>)accessor;
		}
		public void MarkAsChanged(string changeReason)
		{
			if (accessor == null)
			{
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			}
			accessor.MarkAsChanged(this, changeReason);
		}
		/// <summary>
		/// Requires an attached accessor and throws InvalidOperationException otherwise; the reason
		/// is forwarded with the row.
		/// </summary>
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
			// name is set from the key before the reader check, so the row keeps its key even when
			// reader is null.
			name = key;
			if (reader != null)
			{
				// Both positions are read with GetStructOrThrow and no default value, unlike
				// totalProgress in EventStageRecordRow.
				progress = reader.GetStructOrThrow<int>(0);
				lastReward = reader.GetStructOrThrow<int>(1);
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// The order, progress then lastReward, must match the reader indices and GetFieldInfo.
			return new object[2] { progress, lastReward };
		}
		/// <summary>
		/// Builds a detached log copy whose docId stays -1 and whose accessor stays null, so it
		/// cannot be changed or deleted.
		/// </summary>
		public static ProgressRewardRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			ProgressRewardRow progressRewardRow = new ProgressRewardRow();
			progressRewardRow.rowId = rowId;
			progressRewardRow.BuildFieldFrom_INTERNAL(key, reader);
			return progressRewardRow;
		}
		/// <summary>
		/// Index 0 is progress and index 1 is lastReward; any other index throws ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("progress", typeof(int));
			case 1:
				return new DBFieldInfo("lastReward", typeof(int));
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
