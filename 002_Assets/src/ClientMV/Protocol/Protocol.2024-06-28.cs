/*
 * Defines six row classes for a document table store. Each class holds its own column fields, gets
 * a typed table accessor through which MarkAsChanged and Delete are forwarded, and gets a document
 * id and row id when it is registered. Fields are rebuilt from a FieldListReader by index and
 * exported as an array of raw values in the same index order that GetFieldInfo reports. Keyed rows
 * take their key from a field that is left out of the exported list; singular rows always use an
 * empty key. BuildFrom_INTERNAL registers the ids first and then fills the fields.
 */
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using DrasaBex;
using System;

namespace ClientMV.Protocol
{        
	public class CouponHistoryRow : DrasaBex.IDocumentRow<string>
	{
		/// <summary>
		/// Kept as a Timestamp in memory but stored as its long RawValue at field index 0, and
		/// turned back with Timestamp.FromRawValue when read.
		/// </summary>
		public Timestamp addedAt;
		/// <summary>
		/// This is the row key, returned by Key_INTERNAL. It is not part of the exported field list
		/// and is restored from the key argument when the row is built.
		/// </summary>
		public string couponName;


		/// <summary>
		/// Used by CreateDummyFromLog; every field keeps its default until BuildFieldFrom_INTERNAL
		/// fills it.
		/// </summary>
		public CouponHistoryRow() {}
		public CouponHistoryRow(string couponName, Timestamp addedAt)
		{
			this.couponName = couponName;
			this.addedAt = addedAt;
		}


		/// <summary>
		/// Stays null until RegisterTableAccessor_INTERNAL runs. While it is null, MarkAsChanged
		/// and Delete throw InvalidOperationException instead of touching any table.
		/// </summary>
		private ITableAccessorForRow<CouponHistoryRow> accessor;

		/// <summary>
		/// -1 marks a row that has not been registered. DocId asserts docId &gt;= 0, and
		/// registration only accepts values above 0, so a registered row always holds at least 1.
		/// </summary>
		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		/// <summary>
		/// The guard tests docId, not rowId. An instance from CreateDummyFromLog, which sets rowId
		/// but leaves docId at -1, still fails this assertion.
		/// </summary>
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => this.couponName;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The untyped accessor is cast to the accessor for this row type, so an accessor for
			// any other row type throws InvalidCastException here.
			this.accessor = (ITableAccessorForRow<CouponHistoryRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			// Hands this instance and the reason to the accessor, which records the change.
			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			// Only docId is checked here; any rowId, negative ones included, is stored as given.
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		/// <summary>
		/// The key is assigned before the null check. A null reader therefore gives a row with its
		/// key set and addedAt left at default.
		/// </summary>
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			this.couponName = key;
			if (reader != null)
			{
				// Index 0 must agree with position 0 of ExportFieldList_INTERNAL and case 0 of
				// GetFieldInfo. A missing value throws here rather than defaulting.
				this.addedAt = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(0));
			}
		}

		/// <summary>
		/// Registration comes before field building, so the ids are already set when the fields are
		/// filled.
		/// </summary>
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// One entry per column, in GetFieldInfo order. The key is left out because it travels
			// separately.
			object[] rawValues = new object[1]
			{
				this.addedAt.RawValue,
			};
			return rawValues;
		}

		/// <summary>
		/// Builds a row straight from logged data without an accessor or a docId. Calling
		/// MarkAsChanged or Delete on the result throws, and reading DocId or RowId fails the
		/// assertion.
		/// </summary>
		public static CouponHistoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new CouponHistoryRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		/// <summary>
		/// Maps a field index to its column name and type. Any index other than 0 throws
		/// ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("addedAt", typeof(Timestamp));
				default: throw new ArgumentException();
			}
		}
	}
	/// <summary>
	/// A singular row: Key_INTERNAL always returns string.Empty, so each document holds at most one
	/// such row.
	/// </summary>
	public class EventFlagRow : DrasaBex.IDocumentSingularRow
	{
		/// <summary>
		/// Stored at index 0 as the string RawValue of the ListField and rebuilt with
		/// ListField&lt;string&gt;.FromRawValue.
		/// </summary>
		public ListField<string> flagNames;


		public EventFlagRow() {}
		public EventFlagRow(ListField<string> flagNames)
		{
			this.flagNames = flagNames;
		}


		private ITableAccessorForRow<EventFlagRow> accessor;

		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => string.Empty;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<EventFlagRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		/// <summary>
		/// The key argument is ignored because singular rows have no key field to restore.
		/// </summary>
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				this.flagNames = ListField<string>.FromRawValue(reader.GetClassOrThrow<string>(0));
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			// Singular tables only accept an empty key; any other key fails this assertion before
			// the ids are registered.
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Checked here because the next line reads flagNames.RawValue, and a null list cannot
			// be exported.
			Assert.IsNotNull(this.flagNames, "flagNames: null이어서는 안 되는 타입입니다.");
			object[] rawValues = new object[1]
			{
				this.flagNames.RawValue,
			};
			return rawValues;
		}

		public static EventFlagRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new EventFlagRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("flagNames", typeof(ListField<string>));
				default: throw new ArgumentException();
			}
		}
	}
	/// <summary>
	/// Singular row with two columns: a day value and a flag.
	/// </summary>
	public class DailyRewardRow : DrasaBex.IDocumentSingularRow
	{
		/// <summary>
		/// Stored as the int RawValue of the EpochDate and rebuilt through FromRawValue at index 0.
		/// </summary>
		public EpochDate<EpochDateBorder.BorderLocalZero> date;
		public bool rewarded;


		public DailyRewardRow() {}
		public DailyRewardRow(EpochDate<EpochDateBorder.BorderLocalZero> date, bool rewarded)
		{
			this.date = date;
			this.rewarded = rewarded;
		}


		private ITableAccessorForRow<DailyRewardRow> accessor;

		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => string.Empty;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<DailyRewardRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				this.date = EpochDate<EpochDateBorder.BorderLocalZero>.FromRawValue(reader.GetStructOrThrow<int>(0));
				// The bool at index 1 is read directly, with no conversion. The index order date
				// then rewarded matches the export array and GetFieldInfo.
				this.rewarded = reader.GetStructOrThrow<bool>(1);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Two entries, date before rewarded. Reordering them without changing GetFieldInfo and
			// BuildFieldFrom_INTERNAL would swap the columns.
			object[] rawValues = new object[2]
			{
				this.date.RawValue,
				this.rewarded,
			};
			return rawValues;
		}

		public static DailyRewardRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new DailyRewardRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("date", typeof(EpochDate<EpochDateBorder.BorderLocalZero>));
				case 1: return new DBFieldInfo("rewarded", typeof(bool));
				default: throw new ArgumentException();
			}
		}
	}
	public class CardDonationHistoryRow : DrasaBex.IDocumentSingularRow
	{
		/// <summary>
		/// Stored as the plain string at index 0, with no raw-value conversion in either direction.
		/// </summary>
		public string historyJson;


		public CardDonationHistoryRow() {}
		public CardDonationHistoryRow(string historyJson)
		{
			this.historyJson = historyJson;
		}


		private ITableAccessorForRow<CardDonationHistoryRow> accessor;

		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => string.Empty;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<CardDonationHistoryRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				// GetClassOrThrow throws rather than returning null, which matches the non-null
				// assertion on export.
				this.historyJson = reader.GetClassOrThrow<string>(0);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// A null historyJson fails here, because the column is read back with GetClassOrThrow.
			Assert.IsNotNull(this.historyJson, "historyJson: null이어서는 안 되는 타입입니다.");
			object[] rawValues = new object[1]
			{
				this.historyJson,
			};
			return rawValues;
		}

		public static CardDonationHistoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new CardDonationHistoryRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("historyJson", typeof(string));
				default: throw new ArgumentException();
			}
		}
	}
	/// <summary>
	/// Singular row of six optional timestamps, one per column at indexes 0 to 5.
	/// </summary>
	public class LastPlayTimeRow : DrasaBex.IDocumentSingularRow
	{
		/// <summary>
		/// Each of these may be null. A null is exported as a null raw value and read back as null,
		/// so absence survives a round trip.
		/// </summary>
		public Timestamp? arena;
		public Timestamp? challenge;
		public Timestamp? labArena;
		public Timestamp? blitzArena;
		public Timestamp? blitzPVP;
		public Timestamp? elimination;


		public LastPlayTimeRow() {}
		public LastPlayTimeRow(Timestamp? arena, Timestamp? challenge, Timestamp? labArena, Timestamp? blitzArena, Timestamp? blitzPVP, Timestamp? elimination)
		{
			this.arena = arena;
			this.challenge = challenge;
			this.labArena = labArena;
			this.blitzArena = blitzArena;
			this.blitzPVP = blitzPVP;
			this.elimination = elimination;
		}


		private ITableAccessorForRow<LastPlayTimeRow> accessor;

		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => string.Empty;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<LastPlayTimeRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// Each block reads a nullable long at a fixed index. A null stays null; otherwise the
			// value becomes a Timestamp, so a stored 0 gives Timestamp.FromRawValue(0), not null.
			if (reader != null)
			{
				{ var value = reader.GetNullableStruct<long>(0); this.arena = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
				{ var value = reader.GetNullableStruct<long>(1); this.challenge = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
				{ var value = reader.GetNullableStruct<long>(2); this.labArena = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
				{ var value = reader.GetNullableStruct<long>(3); this.blitzArena = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
				{ var value = reader.GetNullableStruct<long>(4); this.blitzPVP = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
				{ var value = reader.GetNullableStruct<long>(5); this.elimination = value == null ? (Timestamp?)null : Timestamp.FromRawValue(value.Value); }
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// The ?. operator yields a null long? that is boxed as null, so absent timestamps are
			// written as nulls. The six positions must stay in the order given by GetFieldInfo.
			object[] rawValues = new object[6]
			{
				(
					this.arena?.RawValue
				),
				(
					this.challenge?.RawValue
				),
				(
					this.labArena?.RawValue
				),
				(
					this.blitzArena?.RawValue
				),
				(
					this.blitzPVP?.RawValue
				),
				(
					this.elimination?.RawValue
				),
			};
			return rawValues;
		}

		public static LastPlayTimeRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new LastPlayTimeRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("arena", typeof(Timestamp?));
				case 1: return new DBFieldInfo("challenge", typeof(Timestamp?));
				case 2: return new DBFieldInfo("labArena", typeof(Timestamp?));
				case 3: return new DBFieldInfo("blitzArena", typeof(Timestamp?));
				case 4: return new DBFieldInfo("blitzPVP", typeof(Timestamp?));
				case 5: return new DBFieldInfo("elimination", typeof(Timestamp?));
				default: throw new ArgumentException();
			}
		}
	}
	/// <summary>
	/// Keyed row whose key is cardBoxKey; the other three fields are its columns.
	/// </summary>
	public class CardBoxRow : DrasaBex.IDocumentRow<string>
	{
		/// <summary>
		/// Serialized to a string RawValue at index 0 and parsed back with
		/// DictionaryField.FromRawValue; a null value fails the export assertion.
		/// </summary>
		public DictionaryField<CardName, int> remainCards;
		public int countPerPick;
		/// <summary>
		/// Treated as a reference that can be null: it is exported through ?.RawValue and read with
		/// GetNullableClass.
		/// </summary>
		public CardRarity autoResetRarity;
		/// <summary>
		/// The row key, returned by Key_INTERNAL and restored from the key argument, not from the
		/// reader.
		/// </summary>
		public string cardBoxKey;


		public CardBoxRow() {}
		public CardBoxRow(string cardBoxKey, DictionaryField<CardName, int> remainCards, int countPerPick, CardRarity autoResetRarity)
		{
			this.cardBoxKey = cardBoxKey;
			this.remainCards = remainCards;
			this.countPerPick = countPerPick;
			this.autoResetRarity = autoResetRarity;
		}


		private ITableAccessorForRow<CardBoxRow> accessor;

		private long docId = -1;
		public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

		private long rowId = long.MinValue;
		public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		public string Key_INTERNAL => this.cardBoxKey;

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<CardBoxRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.MarkAsChanged(this, changeReason);
		}

		public void Delete(string deleteReason)
		{
			if (this.accessor == null)
				throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			this.accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}
		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// Set before the null check, so a null reader still gives a row with its key.
			this.cardBoxKey = key;
			if (reader != null)
			{
				this.remainCards = DictionaryField<CardName, int>.FromRawValue(reader.GetClassOrThrow<string>(0));
				// countPerPick at index 1 must be present, while index 2 may be null and then
				// leaves autoResetRarity null. Neither value is range-checked.
				this.countPerPick = reader.GetStructOrThrow<int>(1);
				{ var value = reader.GetNullableClass<string>(2); this.autoResetRarity = value == null ? null : EnumImpl<CardRarity>.FromRawValue(value); }
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Only remainCards is asserted; autoResetRarity may be null and is exported as a null
			// raw value.
			Assert.IsNotNull(this.remainCards, "remainCards: null이어서는 안 되는 타입입니다.");
			// Three entries in GetFieldInfo order; cardBoxKey is not included.
			object[] rawValues = new object[3]
			{
				this.remainCards.RawValue,
				this.countPerPick,
				(
					this.autoResetRarity?.RawValue
				),
			};
			return rawValues;
		}

		public static CardBoxRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var obj = new CardBoxRow();
			obj.rowId = rowId;
			obj.BuildFieldFrom_INTERNAL(key, reader);
			return obj;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("remainCards", typeof(DictionaryField<CardName, int>));
				case 1: return new DBFieldInfo("countPerPick", typeof(int));
				// Reports the type as CardRarity, though the stored raw value is the string
				// produced by RawValue.
				case 2: return new DBFieldInfo("autoResetRarity", typeof(CardRarity));
				default: throw new ArgumentException();
			}
		}
	}
}
