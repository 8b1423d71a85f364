/*
 * Stores one card entry in a keyed table. The card name is the row key, and the other four fields
 * travel by position 0 to 3 through the FieldListReader and the export list. Loading goes through
 * BuildFrom_INTERNAL, which registers the ids and then fills the fields. MarkAsChanged and Delete
 * throw until an accessor has been registered.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class CardRow : IDocumentRow<CardName>
	{
		public CardRow() { }
		public CardRow(CardName cardName, int level, int extra, Timestamp firstCreatedAt, Timestamp lastUpdatedAt)
		{
			this.cardName = cardName;
			this.level = level;
			this.extra = extra;
			this.firstCreatedAt = firstCreatedAt;
			this.lastUpdatedAt = lastUpdatedAt;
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
				// cardName is rebuilt only from this key, using EnumImpl<CardName>.FromRawValue,
				// so this string is expected to parse back to the same name.
				return cardName.ToString();
			}
		}

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<CardRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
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
			// A docId of 0 or below fails here, even though the getters accept 0.
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}

		void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// The key is parsed before the reader check, so even a row read with a null reader
			// gets its card name.
			cardName = EnumImpl<CardName>.FromRawValue(key);
			if (reader != null)
			{
				level = reader.GetStructOrThrow<int>(0);
				extra = reader.GetStructOrThrow<int>(1);
				firstCreatedAt = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(2));
				// A missing lastUpdatedAt falls back to the raw value 1167577200, the same value
				// used by the field initializer and by GetFieldInfo case 3.
				lastUpdatedAt = Timestamp.FromRawValue(reader.GetStructOrDefault<long>(3, 1167577200));
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			// Unlike the singular rows, no key is asserted here; any key string is handed to the
			// enum parser.
			BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// cardName is not exported because it travels only as the key. The four elements match
			// reader positions 0 to 3.
			return new object[]
			{
				level,
				extra,
				firstCreatedAt.RawValue,
				lastUpdatedAt.RawValue,
			};
		}

		/// <summary>
		/// The result has a rowId but docId -1 and no accessor, so it can be read but not changed
		/// or deleted.
		/// </summary>
		public static CardRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			CardRow row = new CardRow();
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
				return new DBFieldInfo("level", typeof(int));
			case 1:
				return new DBFieldInfo("extra", typeof(int));
			case 2:
				return new DBFieldInfo("firstCreatedAt", typeof(Timestamp));
			case 3:
				return new DBFieldInfo("lastUpdatedAt", typeof(Timestamp), Timestamp.FromRawValue(1167577200));
			}
		}

		private ITableAccessorForRow<CardRow> accessor;
		public int level;
		public int extra;
		public Timestamp firstCreatedAt;
		public Timestamp lastUpdatedAt = Timestamp.FromRawValue(1167577200);
		public CardName cardName;
		private long docId = -1;
		private long rowId = Int64.MinValue;
	}
}
