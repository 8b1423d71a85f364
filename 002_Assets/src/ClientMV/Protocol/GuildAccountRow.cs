/*
 * Holds one guild's account record as the single row of its document table and converts it to and
 * from a positional list of thirteen fields. Reading goes through BuildFrom_INTERNAL, which binds
 * the document and row ids and then fills the fields by slot index from a FieldListReader. Writing
 * goes through ExportFieldList_INTERNAL, which emits the same slots in the same order, and
 * GetFieldInfo describes each slot's name, type and default for those indices. MarkAsChanged and
 * Delete work only after RegisterTableAccessor_INTERNAL has supplied an accessor.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
    public class GuildAccountRow : IDocumentSingularRow, IRow
    {
        /// <summary>
        /// These starting values equal the defaults passed to the reader and reported by
        /// GetFieldInfo for slots 0 to 6, so a new row and a row read with those defaults hold the
        /// same values.
        /// </summary>
        public string account = "invalid";
        public string name = "invalid";
        public long masterUserId = -1;
        public long guildMemberVersion;
        public string emblem = string.Empty;
        public string region = string.Empty;
        public bool open = true;
        /// <summary>
        /// minLevel, maxLevel and notice may stay null: they are read with the GetNullable getters
        /// and exported without a null assertion.
        /// </summary>
        public Nullable<int> minLevel;
        public Nullable<int> maxLevel;
        public int weeklyDonation;
        public Timestamp nextWeeklyReset;
        public string notice;
        public Timestamp createdAt;
        /// <summary>
        /// Stays null until RegisterTableAccessor_INTERNAL runs; while null, MarkAsChanged and
        /// Delete throw InvalidOperationException.
        /// </summary>
        private ITableAccessorForRow<GuildAccountRow> accessor;
        /// <summary>
        /// -1 and long.MinValue mark a row not yet bound to a document; RegisterToDocument_INTERNAL
        /// replaces both together.
        /// </summary>
        private long docId = -1;
        private long rowId = long.MinValue;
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
        /// <summary>
        /// Always empty because a singular table keeps one row per document; BuildFrom_INTERNAL
        /// asserts that the incoming key is empty too.
        /// </summary>
        public string Key_INTERNAL { get { return string.Empty; } }

        public GuildAccountRow()
        {
        }

        public GuildAccountRow(string account, string name, long masterUserId, long guildMemberVersion, string emblem, string region, bool open, Nullable<int> minLevel, Nullable<int> maxLevel, int weeklyDonation, Timestamp nextWeeklyReset, string notice, Timestamp createdAt)
        {
            this.account = account;
            this.name = name;
            this.masterUserId = masterUserId;
            this.guildMemberVersion = guildMemberVersion;
            this.emblem = emblem;
            this.region = region;
            this.open = open;
            this.minLevel = minLevel;
            this.maxLevel = maxLevel;
            this.weeklyDonation = weeklyDonation;
            this.nextWeeklyReset = nextWeeklyReset;
            this.notice = notice;
            this.createdAt = createdAt;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            // Explicit cast to the generic accessor, so an accessor for another row type raises
            // InvalidCastException here.
            this.accessor = (ITableAccessorForRow<GuildAccountRow>)accessor;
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
            Assert.IsTrue(docId > 0, null);

            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            // With a null reader nothing is read and each field keeps its current value.
            if (reader != null)
            {
                account = reader.GetClassOrDefault<string>(0, "invalid");
				name = reader.GetClassOrDefault<string>(1, "invalid");
				masterUserId = reader.GetStructOrDefault<long>(2, -1);
				guildMemberVersion = reader.GetStructOrDefault<long>(3, 0);
				emblem = reader.GetClassOrDefault<string>(4, string.Empty);
				region = reader.GetClassOrDefault<string>(5, string.Empty);
				open = reader.GetStructOrDefault<bool>(6, true);
				minLevel = reader.GetNullableStruct<int>(7);
				maxLevel = reader.GetNullableStruct<int>(8);
				// Slots 9, 10 and 12 have no default and use the throwing getter instead of a
				// fallback value.
				weeklyDonation = reader.GetStructOrThrow<int>(9);
				// Timestamps travel as raw longs: export writes nextWeeklyReset.RawValue into slot
				// 10, and this line turns that long back into a Timestamp.
				nextWeeklyReset = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(10));
				notice = reader.GetNullableClass<string>(11);
				createdAt = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(12));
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
            // Slot indices must agree with BuildFieldFrom_INTERNAL and GetFieldInfo; reordering
            // one of the three makes the others read the wrong values.
            object[] fieldListResult = new object[13];
			// Only account, name, emblem and region are asserted non-null; a null notice is stored
			// as null, and a minLevel with no value boxes to null.
			Assert.IsNotNull(account, "account: null이어서는 안 되는 타입입니다.");fieldListResult[0] = account;Assert.IsNotNull(name, "name: null이어서는 안 되는 타입입니다.");fieldListResult[1] = name;fieldListResult[2] = masterUserId;fieldListResult[3] = guildMemberVersion;Assert.IsNotNull(emblem, "emblem: null이어서는 안 되는 타입입니다.");fieldListResult[4] = emblem;Assert.IsNotNull(region, "region: null이어서는 안 되는 타입입니다.");fieldListResult[5] = region;fieldListResult[6] = open;fieldListResult[7] = minLevel;fieldListResult[8] = maxLevel;fieldListResult[9] = weeklyDonation;fieldListResult[10] = nextWeeklyReset.RawValue;fieldListResult[11] = notice;fieldListResult[12] = createdAt.RawValue;
            return fieldListResult;
        }

        public static GuildAccountRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            // Used for log replay: the result has a rowId but docId stays -1 and it has no
            // accessor, so its MarkAsChanged and Delete throw InvalidOperationException.
            GuildAccountRow dummy = new GuildAccountRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            // Indices outside 0 to 12 throw ArgumentException; a third argument gives the same
            // default the reader uses.
            switch (index) {
            case 0: return new DBFieldInfo("account", typeof(string), "invalid");
            case 1: return new DBFieldInfo("name", typeof(string), "invalid");
            case 2: return new DBFieldInfo("masterUserId", typeof(long), -1);
            case 3: return new DBFieldInfo("guildMemberVersion", typeof(long), 0);
            case 4: return new DBFieldInfo("emblem", typeof(string), string.Empty);
            case 5: return new DBFieldInfo("region", typeof(string), string.Empty);
            case 6: return new DBFieldInfo("open", typeof(bool), true);
            case 7: return new DBFieldInfo("minLevel", typeof(Nullable<int>));
            case 8: return new DBFieldInfo("maxLevel", typeof(Nullable<int>));
            case 9: return new DBFieldInfo("weeklyDonation", typeof(int));
            case 10: return new DBFieldInfo("nextWeeklyReset", typeof(Timestamp));
            case 11: return new DBFieldInfo("notice", typeof(string));
            case 12: return new DBFieldInfo("createdAt", typeof(Timestamp));
            default: throw new ArgumentException();
            }
        }

    }



}
