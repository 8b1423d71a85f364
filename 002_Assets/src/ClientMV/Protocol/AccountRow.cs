/*
 * Holds one account's profile as the single row of a singular table, whose key is always
 * String.Empty. A row is made by the constructor, or loaded by IRow.BuildFrom_INTERNAL, which
 * first records the document and row ids and then fills the fields by position from a
 * FieldListReader. ExportFieldList_INTERNAL writes the fields back in the same fifteen-position
 * order that GetFieldInfo describes. MarkAsChanged and Delete only work after
 * RegisterTableAccessor_INTERNAL has supplied an accessor.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class AccountRow : IDocumentSingularRow
	{
		public AccountRow() { }
		public AccountRow(long userId, string accountId, string userName, string guildAccount, bool isInGuild, string pvpRoomName, int level, string profileImage, Timestamp createdAt, string welvivik, Timestamp? leavedAt, string tutorialProgress, int userVersion, TimezoneOffset timezoneOffset, TitleName title)
		{
			this.userId = userId;
			this.accountId = accountId;
			this.userName = userName;
			this.guildAccount = guildAccount;
			this.isInGuild = isInGuild;
			this.pvpRoomName = pvpRoomName;
			this.level = level;
			this.profileImage = profileImage;
			this.createdAt = createdAt;
			this.welvivik = welvivik;
			this.leavedAt = leavedAt;
			this.tutorialProgress = tutorialProgress;
			this.userVersion = userVersion;
			this.timezoneOffset = timezoneOffset;
			this.title = title;
		}

		public long DocId
		{
			get
			{
				// docId keeps its initial -1 until RegisterToDocument_INTERNAL runs, so this
				// assert catches reads on a row not yet added to a table.
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
				return docId;
			}
		}

		public long RowId
		{
			get
			{
				// This checks docId rather than rowId because both are set in the same
				// RegisterToDocument_INTERNAL call.
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
				return rowId;
			}
		}

		public string Key_INTERNAL
		{
			get
			{
				// A singular table holds one row per document, so every row shares the empty key,
				// and BuildFrom_INTERNAL asserts it.
				return String.Empty;
			}
		}

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The cast throws InvalidCastException if the accessor was built for another row type.
			this.accessor = (ITableAccessorForRow<AccountRow>)accessor;
		}

		public void MarkAsChanged(string changeReason)
		{
			// Rows from the constructor or from CreateDummyFromLog have no accessor and end up
			// here.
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
			// Registration needs a strictly positive docId, while the getters only test for a
			// non-negative one.
			Assert.IsTrue(docId > 0, null);

			this.docId = docId;
			this.rowId = rowId;
		}

		void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				// Positions 0 to 14 must stay in step with ExportFieldList_INTERNAL and
				// GetFieldInfo. The OrThrow reads are the required fields, and the Nullable reads
				// may give null.
				userId = reader.GetStructOrThrow<long>(0);
				accountId = reader.GetClassOrThrow<string>(1);
				userName = reader.GetClassOrThrow<string>(2);
				guildAccount = reader.GetNullableClass<string>(3);
				isInGuild = reader.GetStructOrThrow<bool>(4);
				pvpRoomName = reader.GetNullableClass<string>(5);
				level = reader.GetStructOrThrow<int>(6);
				profileImage = reader.GetClassOrThrow<string>(7);
				// A Timestamp is stored as a raw long and rebuilt with FromRawValue.
				createdAt = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(8));
				welvivik = reader.GetClassOrThrow<string>(9);
				{
					// A missing value at position 10 leaves leavedAt null rather than a default
					// Timestamp.
					long? t = reader.GetNullableStruct<long>(10);
					leavedAt = t.HasValue ? new Timestamp?(Timestamp.FromRawValue(t.Value)) : new Timestamp?();
				}
				tutorialProgress = reader.GetNullableClass<string>(11);
				// An absent userVersion reads as 1, which matches the field initializer and the
				// default in GetFieldInfo case 12.
				userVersion = reader.GetStructOrDefault<int>(12, 1);
				{
					string t = reader.GetNullableClass<string>(13);
					// These wrappers are rebuilt from their raw strings only when present;
					// otherwise they stay null.
					timezoneOffset = (t == null) ? null : TimezoneOffset.FromRawValue(t);
				}
				{
					string t = reader.GetNullableClass<string>(14);
					title = (t == null) ? null : EnumImpl<TitleName>.FromRawValue(t);
				}
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");

			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			// The ids are registered before the fields are read, so a read that throws still
			// leaves the row attached to its document.
			BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// These four are the string fields read with GetClassOrThrow; the other strings may be
			// null.
			Assert.IsNotNull(accountId, "accountId: null이어서는 안 되는 타입입니다.");
			Assert.IsNotNull(userName, "userName: null이어서는 안 되는 타입입니다.");
			Assert.IsNotNull(profileImage, "profileImage: null이어서는 안 되는 타입입니다.");
			Assert.IsNotNull(welvivik, "welvivik: null이어서는 안 되는 타입입니다.");
			// The element order is the reader position. A nullable timestamp becomes its raw long
			// or a boxed null, and each reference wrapper becomes its RawValue or null.
			return new object[]
			{
				userId,
				accountId,
				userName,
				guildAccount,
				isInGuild,
				pvpRoomName,
				level,
				profileImage,
				createdAt.RawValue,
				welvivik,
				(leavedAt == null) ? ((long?) null) : (leavedAt.Value.RawValue),
				tutorialProgress,
				userVersion,
				timezoneOffset != null ? timezoneOffset.RawValue : null,
				title != null ? title.RawValue : null,
			};
		}

		/// <summary>
		/// Only rowId is set here. docId stays -1 and no accessor is attached, so DocId, RowId,
		/// MarkAsChanged and Delete all fail on the result. A null reader leaves every field at its
		/// initializer.
		/// </summary>
		public static AccountRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			AccountRow row = new AccountRow();
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			// Only field 12 declares a default, which is 1. Any index outside 0..14 throws
			// ArgumentException.
			switch (index)
			{
			default:
				throw new ArgumentException();
			case 0:
				return new DBFieldInfo("userId", typeof(long));
			case 1:
				return new DBFieldInfo("accountId", typeof(string));
			case 2:
				return new DBFieldInfo("userName", typeof(string));
			case 3:
				return new DBFieldInfo("guildAccount", typeof(string));
			case 4:
				return new DBFieldInfo("isInGuild", typeof(bool));
			case 5:
				return new DBFieldInfo("pvpRoomName", typeof(string));
			case 6:
				return new DBFieldInfo("level", typeof(int));
			case 7:
				return new DBFieldInfo("profileImage", typeof(string));
			case 8:
				return new DBFieldInfo("createdAt", typeof(Timestamp));
			case 9:
				return new DBFieldInfo("welvivik", typeof(string));
			case 10:
				return new DBFieldInfo("leavedAt", typeof(Timestamp?));
			case 11:
				return new DBFieldInfo("tutorialProgress", typeof(string));
			case 12:
				return new DBFieldInfo("userVersion", typeof(int), 1);
			case 13:
				return new DBFieldInfo("timezoneOffset", typeof(TimezoneOffset));
			case 14:
				return new DBFieldInfo("title", typeof(TitleName));
			}
		}

		private ITableAccessorForRow<AccountRow> accessor;
		public long userId;
		public string accountId;
		public string userName;
		public string guildAccount;
		public bool isInGuild;
		public string pvpRoomName;
		public int level;
		public string profileImage;
		public Timestamp createdAt;
		public string welvivik;
		public Timestamp? leavedAt;
		public string tutorialProgress;
		public int userVersion = 1;
		public TimezoneOffset timezoneOffset;
		public TitleName title;
		private long docId = -1;
		private long rowId = Int64.MinValue;
	}
}
