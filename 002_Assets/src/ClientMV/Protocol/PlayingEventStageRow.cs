/*
 * Holds a nowPlaying string and a usingTicket flag as the only row of a singular document table
 * keyed by the empty string. Loading goes through BuildFrom_INTERNAL, which asserts the empty key,
 * registers the document and row ids, and then reads two positional fields.
 * ExportFieldList_INTERNAL returns the two fields in the order that GetFieldInfo describes.
 * MarkAsChanged and Delete forward to the registered accessor and throw when none is attached.
 */
using System;
using DrasaBex;
namespace ClientMV.Protocol
{
	public class PlayingEventStageRow : IDocumentSingularRow
	{
		public string nowPlaying;
		/// <summary>
		/// Read with false as its default, which matches the default declared for index 1 in
		/// GetFieldInfo.
		/// </summary>
		public bool usingTicket;
		private ITableAccessorForRow<PlayingEventStageRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		public PlayingEventStageRow()
		{
		}
		public PlayingEventStageRow(string nowPlaying, bool usingTicket)
		{
			this.nowPlaying = nowPlaying;
			this.usingTicket = usingTicket;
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
				// The fixed empty key is what BuildFrom_INTERNAL requires, so this row type never
				// carries a meaningful key.
				return string.Empty;
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for this row type.
			this.accessor = (ITableAccessorForRow<PlayingEventStageRow>)accessor;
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
			Assert.IsTrue(docId > 0);
			this.docId = docId;
			this.rowId = rowId;
		}
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// The key is ignored, and a null reader leaves both fields unchanged.
			if (reader != null)
			{
				// nowPlaying is read as a nullable string, so null passes through to
				// ExportFieldList_INTERNAL unchanged.
				nowPlaying = reader.GetNullableClass<string>(0);
				usingTicket = reader.GetStructOrDefault<bool>(1, false);
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Slot 0 is nowPlaying and slot 1 is usingTicket. Reordering them would misalign the
			// export with the reader indices and with GetFieldInfo.
			return new object[2] { nowPlaying, usingTicket };
		}
		/// <summary>
		/// Creates a detached copy: rowId is set, but docId stays -1 and the accessor stays null.
		/// </summary>
		public static PlayingEventStageRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			PlayingEventStageRow playingEventStageRow = new PlayingEventStageRow();
			playingEventStageRow.rowId = rowId;
			playingEventStageRow.BuildFieldFrom_INTERNAL(key, reader);
			return playingEventStageRow;
		}
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("nowPlaying", typeof(string));
			case 1:
				// The third argument, false, is the declared default, matching the default passed
				// to GetStructOrDefault on load.
				return new DBFieldInfo("usingTicket", typeof(bool),false);
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
