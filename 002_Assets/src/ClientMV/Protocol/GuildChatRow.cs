/*
 * Stores one JSON string as a row of a deque table and converts it to and from a single-slot field
 * list. As in the other rows, BuildFrom_INTERNAL binds the ids before it fills the field, and
 * edits and deletion go through the registered accessor.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
    public class GuildChatRow : IDocumentDequeRow
    {
        public string itemJson;
        private ITableAccessorForRow<GuildChatRow> accessor;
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
        /// Returns null rather than empty, and BuildFrom_INTERNAL makes no assertion on the key it
        /// receives; the key is never used to fill fields.
        /// </summary>
        public string Key_INTERNAL { get { return null; } }

        public GuildChatRow()
        {
        }

        public GuildChatRow(string itemJson)
        {
            this.itemJson = itemJson;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<GuildChatRow>)accessor;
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
				// itemJson has no default and uses the throwing getter, and export asserts it is
				// non-null, so it must hold a string in both directions.
				itemJson = reader.GetClassOrThrow<string>(0);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            object[] fieldListResult = new object[1];
			Assert.IsNotNull(itemJson, "itemJson: null이어서는 안 되는 타입입니다.");fieldListResult[0] = itemJson;
            return fieldListResult;
        }

        /// <summary>
        /// The dummy carries only rowId and itemJson, with no docId or accessor, so it cannot be
        /// changed or deleted through its own methods.
        /// </summary>
        public static GuildChatRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            GuildChatRow dummy = new GuildChatRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index) {
            // Index 0 is the only slot; any other index throws ArgumentException.
            case 0: return new DBFieldInfo("itemJson", typeof(string));
            default: throw new ArgumentException();
            }
        }
    }
}
