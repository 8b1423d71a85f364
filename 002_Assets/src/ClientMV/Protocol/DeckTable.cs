/*
 * Maps a deck row with a name, a leader and a card list to and from the storage layer's field
 * lists. The table is keyed by NoKey, so Key_INTERNAL returns null and loading ignores the key.
 * The document and row ids come only from RegisterToDocument_INTERNAL. All three fields are
 * required on write, and their positions are shared by ExportFieldList_INTERNAL,
 * BuildFieldFrom_INTERNAL and GetFieldInfo.
 */
using System;
using System.Net.Sockets;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
    public class DeckRow : IDocumentRow<NoKey>
    {
        public string deckName;
        public LeaderName leaderCard;
        public string cards;
        private ITableAccessorForRow<DeckRow> accessor;
        /// <summary>
        /// -1 means the row has not yet been added to a table; RegisterToDocument_INTERNAL asserts
        /// that a real id is above 0.
        /// </summary>
        private long docId = -1L;
        private long rowId = long.MinValue;

        public DeckRow() { }
        public DeckRow(string deckName, LeaderName leaderCard, string cards)
        {
            this.deckName = deckName;
            this.leaderCard = leaderCard;
            this.cards = cards;
        }

        public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }
        public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// Returns null because the row type is keyed by NoKey, and BuildFieldFrom_INTERNAL
        /// likewise never reads its key argument.
        /// </summary>
        public string Key_INTERNAL { get { return null; } }
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<DeckRow>)accessor; }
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
            // A null reader leaves all three fields unset, and the assertions in
            // ExportFieldList_INTERNAL reject that if the row is written back.
            if (reader != null)
            {
                deckName = reader.GetClassOrThrow<string>(0);
                // The leader is stored as its raw string, the same leaderCard.RawValue that export
                // writes at index 1.
                leaderCard = LeaderName.FromRawValue(reader.GetClassOrThrow<String>(1));
                cards = reader.GetClassOrThrow<string>(2);
            }
        }
        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }
        object[] IRow.ExportFieldList_INTERNAL()
        {
            Assert.IsNotNull(deckName, "deckName: null이어서는 안 되는 타입입니다.");
            // Each field must be set before export; leaderCard is written as its RawValue, not as
            // the object itself.
            Assert.IsNotNull(leaderCard, "leaderCard: null이어서는 안 되는 타입입니다.");
            Assert.IsNotNull(cards, "cards: null이어서는 안 되는 타입입니다.");
            return new object[] {
                deckName,
                leaderCard.RawValue,
                cards
            };
        }

        public static DeckRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var ret = new DeckRow();
            // Only rowId is copied from the log, so docId stays -1 and no accessor is attached.
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0: return new DBFieldInfo("deckName", typeof(string));
                // Reported as LeaderName although the stored value is its raw string; any index
                // past 2 throws ArgumentException.
                case 1: return new DBFieldInfo("leaderCard", typeof(LeaderName));
                case 2: return new DBFieldInfo("cards", typeof(string));
                default: throw new ArgumentException();
            }
        }
    }
}
