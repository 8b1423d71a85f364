/*
 * Holds a guild's level, experience and optional required experience as the single row of its
 * document table, converted to and from a three-slot field list. All three fields are value types,
 * so export makes no null assertions. BuildFrom_INTERNAL checks the key, binds the ids and then
 * fills the fields, while changes and deletion need the accessor registered first.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
    public class GuildLevelAndExpRow : IDocumentSingularRow, IRow
    {
        public int level;
        public int exp;
        /// <summary>
        /// Having no value is a valid state: the field is read with GetNullableStruct and exported
        /// as null when empty.
        /// </summary>
        public Nullable<int> requiredExp;
        private ITableAccessorForRow<GuildLevelAndExpRow> accessor;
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
        /// Empty for every instance; rows read from storage must also arrive with an empty key, as
        /// BuildFrom_INTERNAL asserts.
        /// </summary>
        public string Key_INTERNAL { get { return string.Empty; } }

        public GuildLevelAndExpRow()
        {
        }

        public GuildLevelAndExpRow(int level, int exp, Nullable<int> requiredExp)
        {
            this.level = level;
            this.exp = exp;
            this.requiredExp = requiredExp;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<GuildLevelAndExpRow>)accessor;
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
            if (reader != null)
            {
				// level and exp have no defaults and use the throwing getter; only requiredExp
				// accepts a missing value.
				level = reader.GetStructOrThrow<int>(0);
				exp = reader.GetStructOrThrow<int>(1);
				requiredExp = reader.GetNullableStruct<int>(2);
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
            object[] fieldListResult = new object[3];
			// Boxing a Nullable<int> with no value puts null in slot 2, while requiredExp 500
			// becomes a boxed int 500; the slot order matches the reader.
			fieldListResult[0] = level;fieldListResult[1] = exp;fieldListResult[2] = requiredExp;
            return fieldListResult;
        }

        public static GuildLevelAndExpRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            // Only rowId and the fields are set; with docId left at -1 and no accessor, the dummy
            // cannot be edited through MarkAsChanged or Delete.
            GuildLevelAndExpRow dummy = new GuildLevelAndExpRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index) {
            // Same order as export; indices outside 0 to 2 throw ArgumentException, and no slot
            // declares a default.
            case 0: return new DBFieldInfo("level", typeof(int));
            case 1: return new DBFieldInfo("exp", typeof(int));
            case 2: return new DBFieldInfo("requiredExp", typeof(Nullable<int>));
            default: throw new ArgumentException();
            }
        }

    }



}
