/*
 * Maps a row keyed by a type string that records a deck index, to and from the storage layer's
 * field lists. The key lives in the type field and is not part of the exported list.
 * ExportFieldList_INTERNAL and GetFieldInfo therefore describe only deckIndex, at position 0. The
 * table attaches a loaded row with BuildFrom_INTERNAL and must register an accessor before
 * MarkAsChanged or Delete can be used.
 */
using System;
using System.Net.Sockets;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
    public class LastPlayDeckRow : IDocumentRow<string>
    {
        public int deckIndex;
        public string type;
        private ITableAccessorForRow<LastPlayDeckRow> accessor;
        private long docId = -1L;
        private long rowId = long.MinValue;

        public LastPlayDeckRow() { }
        public LastPlayDeckRow(string type, int deckIndex)
        {
            this.type = type;
            this.deckIndex = deckIndex;
        }

        public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }
        public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// The key is the type field itself, so assigning type on a stored row changes what
        /// Key_INTERNAL reports without touching the exported fields.
        /// </summary>
        public string Key_INTERNAL { get { return type; } }
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<LastPlayDeckRow>)accessor; }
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
            // The key is copied straight into type with no parsing, and a null reader then leaves
            // deckIndex at 0.
            type = key;
            if (reader != null)
            {
                deckIndex = reader.GetStructOrThrow<int>(0);
            }
        }
        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }
        object[] IRow.ExportFieldList_INTERNAL()
        {
            // type is absent here because it travels as the key; index 0 must stay deckIndex to
            // match the reader and GetFieldInfo.
            return new object[] {
                deckIndex
            };
        }

        public static LastPlayDeckRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var ret = new LastPlayDeckRow();
            // Sets only rowId, so the result keeps docId -1 and has no accessor.
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0: return new DBFieldInfo("deckIndex", typeof(int));
                default: throw new ArgumentException();
            }
        }
    }
}
