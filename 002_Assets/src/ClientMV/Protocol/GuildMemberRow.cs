/*
 * Represents one guild member keyed by userId in decimal, with rank, donation count and join time
 * as a three-slot field list. Rank is stored as its RawValue string and rebuilt through
 * EvtaRel.EnumImpl. joinedAt is stored as a raw long and rebuilt by Timestamp.FromRawValue. The
 * ids are bound before the fields are filled, and edits need a registered accessor.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
    public class GuildMemberRow : IDocumentRow<long>
    {
        public long userId;
        public EvtaRel.GuildRank rank;
        public int donationCount;
        public Timestamp joinedAt;
        private ITableAccessorForRow<GuildMemberRow> accessor;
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
        /// userId has no slot in the field list, so this key is the only form in which it is
        /// written out.
        /// </summary>
        public string Key_INTERNAL { get { return userId.ToString(); } }

        public GuildMemberRow()
        {
        }

        public GuildMemberRow(long userId, EvtaRel.GuildRank rank, int donationCount, Timestamp joinedAt)
        {
            this.userId = userId;
            this.rank = rank;
            this.donationCount = donationCount;
            this.joinedAt = joinedAt;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<GuildMemberRow>)accessor;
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
            // Runs before the reader check, so real rows and dummy rows alike need a key that
            // long.Parse accepts; otherwise it throws before any slot is read.
            userId = long.Parse(key);
            if (reader != null)
            {
				// Slot 0 is a string, the form rank.RawValue writes in export, and EnumImpl maps
				// it back to a GuildRank.
				rank = EvtaRel.EnumImpl<EvtaRel.GuildRank>.FromRawValue(reader.GetClassOrThrow<string>(0));
				donationCount = reader.GetStructOrThrow<int>(1);
				joinedAt = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(2));
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            object[] fieldListResult = new object[3];
			// rank is asserted non-null before RawValue is read from it; donationCount and
			// joinedAt.RawValue go into slots 1 and 2 unchecked.
			Assert.IsNotNull(rank, "rank: null이어서는 안 되는 타입입니다.");fieldListResult[0] = rank.RawValue;fieldListResult[1] = donationCount;fieldListResult[2] = joinedAt.RawValue;
            return fieldListResult;
        }

        /// <summary>
        /// Gives a detached copy for log reading: userId comes from the key and rowId is set, but
        /// docId and the accessor stay unset.
        /// </summary>
        public static GuildMemberRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            GuildMemberRow dummy = new GuildMemberRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index) {
            // GuildRank is reported as the type even though the slot stores its string raw value;
            // indices outside 0 to 2 throw ArgumentException.
            case 0: return new DBFieldInfo("rank", typeof(EvtaRel.GuildRank));
            case 1: return new DBFieldInfo("donationCount", typeof(int));
            case 2: return new DBFieldInfo("joinedAt", typeof(Timestamp));
            default: throw new ArgumentException();
            }
        }

    }



}
