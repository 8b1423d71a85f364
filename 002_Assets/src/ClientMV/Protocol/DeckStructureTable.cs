/*
 * Maps the single row of a keyless table, holding a deck id text and a default deck id, to and
 * from the storage layer's field lists. Its key is always string.Empty, which BuildFrom_INTERNAL
 * asserts on load. ExportFieldList_INTERNAL, the reader indices and GetFieldInfo agree on the
 * order deckIds, then defaultDeckId. MarkAsChanged and Delete work only after the table has
 * registered an accessor.
 */
using System;
using System.Net.Sockets;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
    public class DeckStructureRow : IDocumentSingularRow
    {
        public string deckIds;
        public long defaultDeckId;
        private ITableAccessorForRow<DeckStructureRow> accessor;
        private long docId = -1L;
        private long rowId = long.MinValue;

        public DeckStructureRow(){ }
        public DeckStructureRow(string deckIds, long defaultDeckId)
        {
            this.deckIds = deckIds;
            this.defaultDeckId = defaultDeckId;
        }

        public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId;} }
        public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId;} }

        /// <summary>
        /// Returns empty rather than null because the singular table expects exactly this key, as
        /// BuildFrom_INTERNAL checks.
        /// </summary>
        public string Key_INTERNAL { get { return string.Empty; } }
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<DeckStructureRow>)accessor; }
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
            Assert.IsTrue(docId > 0);
            this.docId = docId;
            this.rowId = rowId;
        }
        void BuildFieldFrom_INTERNAL(String key, FieldListReader reader)
        {
            // The key is ignored because the row has no key field. A null reader leaves deckIds
            // null and defaultDeckId 0, and such a row then fails the assertion in
            // ExportFieldList_INTERNAL.
            if (reader != null)
            {
                deckIds = reader.GetClassOrThrow<String>(0);
                defaultDeckId = reader.GetStructOrThrow<long>(1);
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
            // deckIds is required on write even though DeckStructureRow() leaves it null, so it
            // must be set before the row is saved.
            Assert.IsNotNull(deckIds, "deckIds: null이어서는 안 되는 타입입니다.");
            return new object[] {
                deckIds,
                defaultDeckId
            };
        }

        public static DeckStructureRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var ret = new DeckStructureRow();
            // docId stays -1 here, so the copy is tied to no document and has no accessor.
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                // Index 0 is deckIds and index 1 is defaultDeckId, matching
                // ExportFieldList_INTERNAL; any other index throws ArgumentException.
                case 0: return new DBFieldInfo("deckIds", typeof(string));
                case 1: return new DBFieldInfo("defaultDeckId", typeof(long));
                default: throw new ArgumentException();
            }
        }
    }
}
