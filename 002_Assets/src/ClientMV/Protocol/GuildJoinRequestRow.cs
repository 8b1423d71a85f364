/*
 * Represents one join request keyed by the requesting user's id, with the date and comment as its
 * field list. The key is userId written in decimal. Reading parses the key back into userId before
 * it fills the two slots, and export writes the date as its raw long and the comment unchanged.
 * Edits need an accessor registered first.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
    public class GuildJoinRequestRow : IDocumentRow<long>
    {
        public long userId;
        public Timestamp date;
        public string comment = string.Empty;
        private ITableAccessorForRow<GuildJoinRequestRow> accessor;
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
        /// For example, userId 42 gives the key "42", which BuildFieldFrom_INTERNAL turns back into
        /// 42 with long.Parse.
        /// </summary>
        public string Key_INTERNAL { get { return userId.ToString(); } }

        public GuildJoinRequestRow()
        {
        }

        public GuildJoinRequestRow(long userId, Timestamp date, string comment)
        {
            this.userId = userId;
            this.date = date;
            this.comment = comment;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<GuildJoinRequestRow>)accessor;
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
            // Parsed before the reader is checked, so a null or non-numeric key throws before any
            // field is read, even for dummy rows.
            userId = long.Parse(key);
            if (reader != null)
            {
				// Slot 0 holds the raw long written by date.RawValue in export; comment falls back
				// to empty when the reader gives its default.
				date = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(0));
				comment = reader.GetClassOrDefault<string>(1, string.Empty);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            object[] fieldListResult = new object[2];
			// userId is left out because it travels in the key, so slot 0 is date and slot 1 is
			// comment.
			fieldListResult[0] = date.RawValue;Assert.IsNotNull(comment, "comment: null이어서는 안 되는 타입입니다.");fieldListResult[1] = comment;
            return fieldListResult;
        }

        /// <summary>
        /// Gives a detached copy: rowId and all fields are set, docId stays -1, and there is no
        /// accessor.
        /// </summary>
        public static GuildJoinRequestRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            GuildJoinRequestRow dummy = new GuildJoinRequestRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index) {
            // Indices start at date because userId lives in the key and not in the list; other
            // indices throw ArgumentException.
            case 0: return new DBFieldInfo("date", typeof(Timestamp));
            case 1: return new DBFieldInfo("comment", typeof(string), string.Empty);
            default: throw new ArgumentException();
            }
        }

    }



}
