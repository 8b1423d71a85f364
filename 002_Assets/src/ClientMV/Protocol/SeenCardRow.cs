/*
 * Holds a single CardName as a key-only row of a document table. Loading through
 * BuildFrom_INTERNAL records the document and row ids and parses the key with
 * EnumImpl<CardName>.FromRawValue, ignoring the reader. ExportFieldList_INTERNAL returns an empty
 * array and GetFieldInfo accepts no index, because the row has nothing besides its key.
 */
using System;
using DrasaBex;
using EvtaRel;
namespace ClientMV.Protocol
{
	public class SeenCardRow : IDocumentRow<CardName>
	{
		public CardName cardName;
		private ITableAccessorForRow<SeenCardRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		public SeenCardRow()
		{
		}
		public SeenCardRow(CardName cardName)
		{
			this.cardName = cardName;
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
				// The table key is the ToString form of cardName, which BuildFieldFrom_INTERNAL
				// parses back with EnumImpl<CardName>.FromRawValue.
				return cardName.ToString();
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for SeenCardRow.
			this.accessor = (ITableAccessorForRow<SeenCardRow>)accessor;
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
			// reader is not used, so a null reader loads exactly the same row as a non-null one.
			cardName = EnumImpl<CardName>.FromRawValue(key);
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// There are zero slots, because the key alone identifies and describes the row.
			return new object[0];
		}
		/// <summary>
		/// Produces a detached copy whose docId stays -1 and whose accessor stays null, so
		/// MarkAsChanged and Delete throw on it.
		/// </summary>
		public static SeenCardRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			SeenCardRow seenCardRow = new SeenCardRow();
			seenCardRow.rowId = rowId;
			seenCardRow.BuildFieldFrom_INTERNAL(key, reader);
			return seenCardRow;
		}
		public static DBFieldInfo GetFieldInfo(int index)
		{
			// Every index throws ArgumentException, since there are no field positions to
			// describe.
			throw new System.ArgumentException();
		}
	}
}
