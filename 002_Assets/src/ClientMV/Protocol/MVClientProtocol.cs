/*
 * Defines client-side row types for document tables: keyed rows whose key is an enum's string
 * form, and singular rows whose key is always empty. A table attaches an accessor through
 * RegisterTableAccessor_INTERNAL, then BuildFrom_INTERNAL records the document and row ids and
 * fills fields from a FieldListReader by position. ExportFieldList_INTERNAL writes fields back in
 * the same positional order that GetFieldInfo names. MarkAsChanged and Delete only forward to the
 * attached accessor and throw when none is attached. CreateDummyFromLog builds a detached row that
 * has a row id but no document id or accessor.
 */
using System;
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using DrasaBex;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Keyed row with no stored fields: the KeyArtName key is its only data, so the exported field
    /// list is empty.
    /// </summary>
    public class KeyArtRow : IDocumentRow<KeyArtName>, IDocumentRow, IRow
    {
        public KeyArtName KeyArtName;
        /// <summary>
        /// Set only by RegisterTableAccessor_INTERNAL; while it is null the row is detached and
        /// MarkAsChanged or Delete throws.
        /// </summary>
        private ITableAccessorForRow<KeyArtRow> accessor;

        public long DocId
        {
            get
            {
                // docId starts at -1 and is set only by RegisterToDocument_INTERNAL, so this
                // asserts that the row has been registered.
                Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
                return docId;
            }
        }

        public long RowId
        {
            get
            {
                // Guarded by docId, not rowId, so a dummy from CreateDummyFromLog, which has a
                // rowId but keeps docId at -1, fails this assertion.
                Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
                return rowId;
            }
        }

        /// <summary>
        /// The enum's string form is the table key; BuildFieldFrom_INTERNAL parses it back with
        /// EnumImpl.FromRawValue.
        /// </summary>
        public string Key_INTERNAL => KeyArtName.ToString();

        /// <summary>
        /// -1 marks a row not yet registered to a document; rowId likewise starts at long.MinValue.
        /// </summary>
        private long docId = -1;
        private long rowId = long.MinValue;

        public KeyArtRow()
        {
        }

        /// <summary>
        /// The parameter shares the field's name, so the assignment needs this.
        /// </summary>
        public KeyArtRow(KeyArtName KeyArtName)
        {
            this.KeyArtName = KeyArtName;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            // The cast throws InvalidCastException if the accessor was built for another row type.
            this.accessor = (ITableAccessorForRow<KeyArtRow>) accessor;
        }

        public void MarkAsChanged(string changeReason)
        {
            if (accessor == null)
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            // The accessor receives this row and the reason; no local state changes here.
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
            // Registration requires a positive document id.
            Assert.IsTrue(docId > 0, (string) null);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            // The reader is not consulted because the row has no fields.
            KeyArtName = EnumImpl<KeyArtName>.FromRawValue(key);
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
            // Ids are registered before fields are read.
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // Empty, in line with GetFieldInfo rejecting every index.
            return new object[0];
        }

        public static KeyArtRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            // The initializer can set the private rowId because it runs inside the class; docId
            // stays -1 and no accessor is attached.
            var row = new KeyArtRow { rowId = rowId };
            row.BuildFieldFrom_INTERNAL(key, reader);
            return row;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            // Every index is invalid for a row with no fields.
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Keyed by ArtifactName, with a single stored field, count, at position 0.
    /// </summary>
    public class ArtifactRow : IDocumentRow<ArtifactName>, IDocumentRow, IRow
    {
        public int count;
        public ArtifactName artifactName;
        private ITableAccessorForRow<ArtifactRow> accessor;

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

        public string Key_INTERNAL => artifactName.ToString();

        private long docId = -1;
        private long rowId = long.MinValue;

        public ArtifactRow()
        {
        }

        public ArtifactRow(ArtifactName artifactName, int count)
        {
            this.artifactName = artifactName;
            this.count = count;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            // Same accessor contract as the other rows: the cast must match ArtifactRow.
            this.accessor = (ITableAccessorForRow<ArtifactRow>) accessor;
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
            Assert.IsTrue(docId > 0, (string) null);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            artifactName = EnumImpl<ArtifactName>.FromRawValue(key);
            // A null reader sets only the key and leaves count unchanged (0 on a freshly
            // constructed row).
            if (reader != null)
            {
                // Position 0 matches ExportFieldList_INTERNAL and GetFieldInfo(0).
                count = reader.GetStructOrThrow<int>(0);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // Exports only count; the key travels separately through Key_INTERNAL.
            return new object[] { count };
        }

        public static ArtifactRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var row = new ArtifactRow { rowId = rowId };
            row.BuildFieldFrom_INTERNAL(key, reader);
            return row;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            // Only index 0 exists; any other index throws.
            if (index == 0)
                return new DBFieldInfo("count", typeof(int));
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Keyed by DeckType, with two stored fields: the deck id list at position 0 and the default
    /// deck id at position 1.
    /// </summary>
    public class DeckStructure2Row : IDocumentRow<DeckType>, IDocumentRow, IRow
    {
        /// <summary>
        /// Stored in the field list as its raw string form and rebuilt with
        /// ListField&lt;long&gt;.FromRawValue on load.
        /// </summary>
        public ListField<long> deckIds;
        public long defaultDeckId;
        public DeckType deckType;
        private ITableAccessorForRow<DeckStructure2Row> accessor;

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

        public string Key_INTERNAL => deckType.ToString();

        private long docId = -1;
        private long rowId = long.MinValue;

        public DeckStructure2Row()
        {
        }

        public DeckStructure2Row(DeckType deckType, ListField<long> deckIds, long defaultDeckId)
        {
            this.deckType = deckType;
            this.deckIds = deckIds;
            this.defaultDeckId = defaultDeckId;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<DeckStructure2Row>) accessor;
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
            Assert.IsTrue(docId > 0, (string) null);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            deckType = EnumImpl<DeckType>.FromRawValue(key);
            // Reads nothing when the reader is null, leaving deckIds as it was, which is null on a
            // new row.
            if (reader != null)
            {
                // Position 0 is read as a string and parsed into the list, the reverse of
                // exporting deckIds.RawValue.
                deckIds = ListField<long>.FromRawValue(reader.GetClassOrThrow<string>(0));
                defaultDeckId = reader.GetStructOrThrow<long>(1);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // deckIds must be assigned before export; a row built from a null reader and never
            // given deckIds fails here.
            Assert.IsNotNull(deckIds, "deckIds: null이어서는 안 되는 타입입니다.");
            // Order must stay [deckIds raw value, defaultDeckId] to match the reads above and
            // GetFieldInfo.
            return new object[] { deckIds.RawValue, defaultDeckId };
        }

        public static DeckStructure2Row CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var row = new DeckStructure2Row { rowId = rowId };
            row.BuildFieldFrom_INTERNAL(key, reader);
            return row;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            // Index 0 is deckIds and 1 is defaultDeckId; anything else throws ArgumentException.
            switch (index)
            {
                case 0:
                    return new DBFieldInfo("deckIds", typeof(ListField<long>));
                case 1:
                    return new DBFieldInfo("defaultDeckId", typeof(long));
                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Singular row whose key is always the empty string; it stores a reset date at position 0 and
    /// an opponent deck string at position 1.
    /// </summary>
    public class BlitzTrialRow : IDocumentSingularRow, IRow
    {
        public EpochDate<EpochDateBorder.BorderTrial> resetDate;
        public string opponentDecks;
        private ITableAccessorForRow<BlitzTrialRow> accessor;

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
        /// Constant empty key; BuildFrom_INTERNAL asserts the incoming key matches it.
        /// </summary>
        public string Key_INTERNAL => "";

        private long docId = -1;
        private long rowId = long.MinValue;

        public BlitzTrialRow()
        {
        }

        public BlitzTrialRow(EpochDate<EpochDateBorder.BorderTrial> resetDate, string opponentDecks)
        {
            this.resetDate = resetDate;
            this.opponentDecks = opponentDecks;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<BlitzTrialRow>) accessor;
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
            Assert.IsTrue(docId > 0, (string) null);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            // With a null reader, both fields keep their current values.
            if (reader != null)
            {
                // The reset date is stored as an int raw value and converted back with
                // FromRawValue.
                resetDate = EpochDate<EpochDateBorder.BorderTrial>.FromRawValue(reader.GetStructOrThrow<int>(0));
                opponentDecks = reader.GetClassOrThrow<string>(1);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            // Rows in a singular table must arrive with an empty key; this is checked before
            // registration.
            Assert.IsTrue(key == "", "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // Export mirrors the load: the raw int date goes first, then opponentDecks, which is
            // asserted to be non-null.
            var rawResetDate = resetDate.RawValue;
            Assert.IsNotNull(opponentDecks, "opponentDecks: null이어서는 안 되는 타입입니다.");
            return new object[] { rawResetDate, opponentDecks };
        }

        public static BlitzTrialRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var row = new BlitzTrialRow { rowId = rowId };
            row.BuildFieldFrom_INTERNAL(key, reader);
            return row;
        }

        /// <summary>
        /// Index 0 is resetDate and 1 is opponentDecks; other indexes throw.
        /// </summary>
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0:
                    return new DBFieldInfo("resetDate", typeof(EpochDate<EpochDateBorder.BorderTrial>));
                case 1:
                    return new DBFieldInfo("opponentDecks", typeof(string));
                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Singular row holding a date and a win count, stored at positions 0 and 1.
    /// </summary>
    public class BlitzChallengeDailyStorageRow : IDocumentSingularRow, IRow
    {
        public EpochDate<EpochDateBorder.BorderBlitzChallengePenalty> date;
        public int winCount;
        private ITableAccessorForRow<BlitzChallengeDailyStorageRow> accessor;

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
        /// Always the empty key, as BuildFrom_INTERNAL asserts.
        /// </summary>
        public string Key_INTERNAL => "";

        private long docId = -1;
        private long rowId = long.MinValue;

        public BlitzChallengeDailyStorageRow()
        {
        }

        public BlitzChallengeDailyStorageRow(EpochDate<EpochDateBorder.BorderBlitzChallengePenalty> date, int winCount)
        {
            this.date = date;
            this.winCount = winCount;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<BlitzChallengeDailyStorageRow>) accessor;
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
            Assert.IsTrue(docId > 0, (string) null);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            if (reader != null)
            {
                // The date is read as a raw int and converted with FromRawValue, as in
                // BlitzTrialRow.
                date = EpochDate<EpochDateBorder.BorderBlitzChallengePenalty>.FromRawValue(reader.GetStructOrThrow<int>(0));
                winCount = reader.GetStructOrThrow<int>(1);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            // The key must be empty before the ids are registered and the fields read.
            Assert.IsTrue(key == "", "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // Writes the raw date and then winCount, in the same positions they are read from.
            return new object[] { date.RawValue, winCount };
        }

        public static BlitzChallengeDailyStorageRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var row = new BlitzChallengeDailyStorageRow { rowId = rowId };
            row.BuildFieldFrom_INTERNAL(key, reader);
            return row;
        }

        /// <summary>
        /// Index 0 is date and 1 is winCount; any other index throws ArgumentException.
        /// </summary>
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0:
                    return new DBFieldInfo("date", typeof(EpochDate<EpochDateBorder.BorderBlitzChallengePenalty>));
                case 1:
                    return new DBFieldInfo("winCount", typeof(int));
                default:
                    throw new ArgumentException();
            }
        }
    }
}
