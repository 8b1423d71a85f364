/*
 * Holds the free and cash amounts for one money type in a keyed table. The type is the row key,
 * and the two ints sit at reader and export positions 0 and 1. The row is registered and filled by
 * BuildFrom_INTERNAL, and changes go through an accessor set by RegisterTableAccessor_INTERNAL.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class MoneyRow : IDocumentRow<MoneyType>
	{
		public MoneyRow() { }
		public MoneyRow(MoneyType type, int free, int cash)
		{
			this.type = type;
			this.free = free;
			this.cash = cash;
		}

		public long DocId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
				return docId;
			}
		}

		public long RowId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
				return rowId;
			}
		}

		public string Key_INTERNAL
		{
			get
			{
				// type is rebuilt only from this key through EnumImpl<MoneyType>.FromRawValue, so
				// this string is expected to parse back to the same value.
				return type.ToString();
			}
		}

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<MoneyRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			// Rows that were never registered with an accessor, including dummies from
			// CreateDummyFromLog, throw here.
			if (accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}

		void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// The key is parsed before the reader check, so a null reader still gives the type
			// while free and cash stay 0.
			type = EnumImpl<MoneyType>.FromRawValue(key);
			if (reader != null)
			{
				free = reader.GetStructOrThrow<int>(0);
				cash = reader.GetStructOrThrow<int>(1);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// type is left out because it travels only as the key.
			return new object[]
			{
				free,
				cash,
			};
		}

		/// <summary>
		/// The result has a rowId but docId -1 and no accessor, so it cannot be changed or deleted.
		/// </summary>
		public static MoneyRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			MoneyRow row = new MoneyRow();
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			default:
				throw new ArgumentException();
			case 0:
				return new DBFieldInfo("free", typeof(int));
			case 1:
				return new DBFieldInfo("cash", typeof(int));
			}
		}

		private ITableAccessorForRow<MoneyRow> accessor;
		public int free;
		public int cash;
		public MoneyType type;
		private long docId = -1;
		private long rowId = Int64.MinValue;
	}
}
