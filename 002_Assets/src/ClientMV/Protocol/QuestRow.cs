/*
 * Stores a quest's progress, its limit, a rewarded flag and an optional last-progress time as a
 * document row keyed by a QuestKey. On load, BuildFrom_INTERNAL registers the document and row
 * ids, parses the string key with QuestKey.FromRawValue, and reads four positional fields. The
 * optional timestamp is carried as a nullable raw long. ExportFieldList_INTERNAL does the reverse:
 * a Timestamp becomes its RawValue and an absent one becomes null. Key_INTERNAL produces the
 * string form of the key with ToString.
 */
using System;
using DrasaBex;
using EvtaRel;
namespace ClientMV.Protocol
{
	public class QuestRow : IDocumentRow<QuestKey>
	{
		public int progress;
		public int limit;
		public bool rewarded;
		public Nullable<Timestamp> lastProgressAt;
		public QuestKey key;
		private ITableAccessorForRow<QuestRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		public QuestRow()
		{
		}
		public QuestRow(QuestKey key, int progress, int limit, bool rewarded, Nullable<Timestamp> lastProgressAt)
		{
			this.key = key;
			this.progress = progress;
			this.limit = limit;
			this.rewarded = rewarded;
			this.lastProgressAt = lastProgressAt;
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
				// The string key comes from ToString, while BuildFieldFrom_INTERNAL parses a key
				// string with QuestKey.FromRawValue.
				return key.ToString();
			}
		}
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The explicit cast throws InvalidCastException if the accessor does not implement the
			// interface for QuestRow.
			this.accessor = (ITableAccessorForRow<QuestRow>)accessor;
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
			// The key is converted before the reader check, so even a null reader yields a row
			// with its QuestKey set.
			this.key = QuestKey.FromRawValue(key);
			if (reader != null)
			{
				progress = reader.GetStructOrThrow<int>(0);
				limit = reader.GetStructOrThrow<int>(1);
				rewarded = reader.GetStructOrThrow<bool>(2);
				// Slot 3 holds the time as a raw long or as no value, and it is unwrapped here
				// rather than read as a Timestamp.
				long? nullableStruct = reader.GetNullableStruct<long>(3);
				Nullable<Timestamp> nullable;
				// Example: a stored 1000 becomes Timestamp.FromRawValue(1000), while a missing
				// value leaves lastProgressAt null.
				if (nullableStruct.HasValue)
				{
					long value = nullableStruct.Value;
					nullable = new Nullable<Timestamp>(Timestamp.FromRawValue(value));
				}
				else
				{
					nullable = default(Nullable<Timestamp>);
				}
				lastProgressAt = nullable;
			}
		}
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// fields[3] starts as null and is filled below once the timestamp has been reduced to
			// its raw form.
			object[] fields = new object[4]
			{
				progress,
				limit,
				rewarded,
				null
			};
			Nullable<Timestamp> nullableTimestamp = lastProgressAt;
			object lastProgressAtRawValue;
			if (!nullableTimestamp.HasValue)
			{
				// Boxing an empty Nullable<long> yields a null reference, so an unset
				// lastProgressAt is exported as null.
				lastProgressAtRawValue = default(Nullable<long>);
			}
			else
			{
				// Example: a timestamp whose RawValue is 1000 is exported as a boxed long 1000,
				// which slot 3 then reads back through GetNullableStruct<long>.
				lastProgressAtRawValue = new Nullable<long>(lastProgressAt.Value.RawValue);
			}
			fields[3] = lastProgressAtRawValue;
			return fields;
		}
		/// <summary>
		/// Creates a detached log copy: rowId is set, but docId stays -1 and no accessor is
		/// attached.
		/// </summary>
		public static QuestRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			QuestRow questRow = new QuestRow();
			questRow.rowId = rowId;
			questRow.BuildFieldFrom_INTERNAL(key, reader);
			return questRow;
		}
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0:
				return new DBFieldInfo("progress", typeof(int));
			case 1:
				return new DBFieldInfo("limit", typeof(int));
			case 2:
				return new DBFieldInfo("rewarded", typeof(bool));
			case 3:
				// The declared type is Nullable<Timestamp>, while the exported slot holds the
				// timestamp's raw long.
				return new DBFieldInfo("lastProgressAt", typeof(Nullable<Timestamp>));
			default:
				throw new System.ArgumentException();
			}
		}
	}
}
