/*
 * Defines six row classes that map game records to and from a document table through the DrasaBex
 * row interfaces. Keyed rows (SpecificDeckRow, DuelDropRewardRow, EliminationSeasonRecordRow)
 * expose one field as the row key; singular rows use String.Empty as the key and require it when
 * loading. Loading goes through BuildFrom_INTERNAL, which stores the document and row ids and then
 * fills the fields from a FieldListReader by position. Saving goes through
 * ExportFieldList_INTERNAL, which writes the same positions back. MarkAsChanged and Delete work
 * only after a table accessor has been registered.
 */
using System;
using System.Collections.Generic;

namespace ClientMV.Protocol {
    /// <summary>
    /// Row keyed by deck type that holds a deck's name, leader and card list; the key is not part
    /// of the exported field list and is rebuilt from the key string on load.
    /// </summary>
    public class SpecificDeckRow : DrasaBex.IDocumentRow<EvtaRel.DeckType> {
        public string deckName;
        public EvtaRel.LeaderName leaderCard;
        public EvtaRel.ListField<EvtaRel.CardName> cards;
        public EvtaRel.DeckType deckType;

        /// <summary>
        /// Set only through RegisterTableAccessor_INTERNAL; while it is null, MarkAsChanged and
        /// Delete throw InvalidOperationException.
        /// </summary>
        private DrasaBex.ITableAccessorForRow<SpecificDeckRow> accessor;

        /// <summary>
        /// -1 marks a row that has not been registered to a document, and the DocId getter asserts
        /// against that value.
        /// </summary>
        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        /// <summary>
        /// The RowId getter tests docId rather than rowId, so a row built by CreateDummyFromLog,
        /// which sets only rowId, still fails that assertion.
        /// </summary>
        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// The table reads the key from here; BuildFieldFrom_INTERNAL parses the same key string
        /// back into deckType when loading.
        /// </summary>
        public String Key_INTERNAL { get { return deckType.ToString(); } }

        /// <summary>
        /// The non-generic accessor is cast to the accessor typed for this row, so an accessor for
        /// another row type throws InvalidCastException here.
        /// </summary>
        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<SpecificDeckRow>)accessor;
        }

        /// <summary>
        /// Forwards this row and the reason to the registered accessor, which records the change;
        /// editing the public fields alone does not report it.
        /// </summary>
        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        /// <summary>
        /// Deletion also goes through the accessor, so a row that was never registered cannot
        /// remove itself.
        /// </summary>
        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        /// <summary>
        /// Leaves every field at its default and docId at -1 until the row is registered or built.
        /// </summary>
        public SpecificDeckRow() {
        }

        /// <summary>
        /// Takes the key field first, then the value fields in their export order.
        /// </summary>
        public SpecificDeckRow(EvtaRel.DeckType deckType, string deckName, EvtaRel.LeaderName leaderCard, EvtaRel.ListField<EvtaRel.CardName> cards) {
            this.deckType = deckType;
            this.deckName = deckName;
            this.leaderCard = leaderCard;
            this.cards = cards;
        }

        /// <summary>
        /// Asserts a positive document id and stores both ids; the accessor is registered by a
        /// separate call.
        /// </summary>
        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        /// <summary>
        /// Always sets the key field, even when reader is null, so a key-only row can still be
        /// identified.
        /// </summary>
        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {
            deckType = EvtaRel.EnumImpl<EvtaRel.DeckType>.FromRawValue(key);

            // With no reader, the value fields keep whatever they already held. Indices 0 to 2
            // must match the positions ExportFieldList_INTERNAL writes and GetFieldInfo describes.
            if(reader != null) {
                deckName = reader.GetClassOrThrow<string>(0);
                // leaderCard and cards are stored as raw strings and converted back through their
                // FromRawValue parsers.
                leaderCard = EvtaRel.EnumImpl<EvtaRel.LeaderName>.FromRawValue(reader.GetClassOrThrow<string>( 1));
                cards = EvtaRel.ListField<EvtaRel.CardName>.FromRawValue(reader.GetClassOrThrow<string>( 2));
            }
        }

        /// <summary>
        /// Registers the ids first and then fills the fields, so the row is tied to its document
        /// before any value is read.
        /// </summary>
        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Builds a three-slot array in the same order the reader uses, storing enum and list
        /// fields as RawValue. It asserts before each slot that the field is not null.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[3];

            DrasaBex.Assert.IsNotNull(this.deckName, "deckName: null이어서는 안 되는 타입입니다.");
            ret[0] = this.deckName;

            DrasaBex.Assert.IsNotNull(this.leaderCard, "leaderCard: null이어서는 안 되는 타입입니다.");
            ret[1] = this.leaderCard.RawValue;

            DrasaBex.Assert.IsNotNull(this.cards, "cards: null이어서는 안 되는 타입입니다.");
            ret[2] = this.cards.RawValue;

            return ret;
        }

        /// <summary>
        /// Builds a detached row from a logged entry. Only rowId is set: docId stays -1 and no
        /// accessor is registered, so MarkAsChanged and Delete throw on the returned object.
        /// </summary>
        public static SpecificDeckRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            SpecificDeckRow ret = new SpecificDeckRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        /// <summary>
        /// Describes each stored field by position; indices 0 to 2 follow the export order, and any
        /// other index throws ArgumentException.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            case 0: return new DrasaBex.DBFieldInfo( "deckName", typeof(string));
            case 1: return new DrasaBex.DBFieldInfo( "leaderCard", typeof(EvtaRel.LeaderName));
            case 2: return new DrasaBex.DBFieldInfo( "cards", typeof(EvtaRel.ListField<EvtaRel.CardName>));
            default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Singular row holding one play state made of flags, a turn count and a deprecated date value.
    /// Its key is always String.Empty.
    /// </summary>
    public class InfinityRow : DrasaBex.IDocumentSingularRow {
        public int date_deprecated;
        public bool isPlaying;
        public bool isFinished;
        public bool chapter0Played;
        public bool chapter1Played;
        public int totalTurn;
        public bool skipped;

        private DrasaBex.ITableAccessorForRow<InfinityRow> accessor;

        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// Singular rows have one row per document, so the key is fixed to the empty string.
        /// </summary>
        public String Key_INTERNAL { get { return String.Empty; } }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<InfinityRow>)accessor;
        }

        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        public InfinityRow() {
        }

        public InfinityRow(int date_deprecated, bool isPlaying, bool isFinished, bool chapter0Played, bool chapter1Played, int totalTurn, bool skipped) {
            this.date_deprecated = date_deprecated;
            this.isPlaying = isPlaying;
            this.isFinished = isFinished;
            this.chapter0Played = chapter0Played;
            this.chapter1Played = chapter1Played;
            this.totalTurn = totalTurn;
            this.skipped = skipped;
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        /// <summary>
        /// The key argument is ignored here because a singular row has no key field.
        /// </summary>
        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {

            if(reader != null) {
                // Positions 0 and 1 use the OrThrow readers; positions 2 to 6 use the OrDefault
                // readers.
                date_deprecated = reader.GetStructOrThrow<int>(0);
                isPlaying = reader.GetStructOrThrow<bool>(1);
                // The defaults here (false, and 0 for totalTurn) are the same values GetFieldInfo
                // passes as its third argument for indices 2 to 6.
                isFinished = reader.GetStructOrDefault<bool>(2, false);
                chapter0Played = reader.GetStructOrDefault<bool>(3, false);
                chapter1Played = reader.GetStructOrDefault<bool>(4, false);
                totalTurn = reader.GetStructOrDefault<int>(5, 0);
                skipped = reader.GetStructOrDefault<bool>(6, false);
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            // Loading with any key other than String.Empty fails this assertion before the ids are
            // stored.
            DrasaBex.Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Exports all seven value fields as boxed values in reader order, with no null checks
        /// because every field is a value type.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[7];

            ret[0] = this.date_deprecated;

            ret[1] = this.isPlaying;

            ret[2] = this.isFinished;

            ret[3] = this.chapter0Played;

            ret[4] = this.chapter1Played;

            ret[5] = this.totalTurn;

            ret[6] = this.skipped;

            return ret;
        }

        public static InfinityRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            InfinityRow ret = new InfinityRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        /// <summary>
        /// Indices 0 and 1 are described without a default value, while 2 to 6 carry the same
        /// defaults BuildFieldFrom_INTERNAL uses.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            case 0: return new DrasaBex.DBFieldInfo( "date_deprecated", typeof(int));
            case 1: return new DrasaBex.DBFieldInfo( "isPlaying", typeof(bool));
            case 2: return new DrasaBex.DBFieldInfo( "isFinished", typeof(bool), false);
            case 3: return new DrasaBex.DBFieldInfo( "chapter0Played", typeof(bool), false);
            case 4: return new DrasaBex.DBFieldInfo( "chapter1Played", typeof(bool), false);
            case 5: return new DrasaBex.DBFieldInfo( "totalTurn", typeof(int), 0);
            case 6: return new DrasaBex.DBFieldInfo( "skipped", typeof(bool), false);
            default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Singular row holding one optional epoch date; null means no date is stored.
    /// </summary>
    public class EntranceTicketDateRow : DrasaBex.IDocumentSingularRow {
        /// <summary>
        /// Nullable, so a missing date is kept as null rather than as a default date.
        /// </summary>
        public EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>? infinity;

        private DrasaBex.ITableAccessorForRow<EntranceTicketDateRow> accessor;

        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        public String Key_INTERNAL { get { return String.Empty; } }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<EntranceTicketDateRow>)accessor;
        }

        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        public EntranceTicketDateRow() {
        }

        public EntranceTicketDateRow(EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>? infinity) {
            this.infinity = infinity;
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {

            if(reader != null) {

                // The date is stored as a nullable int. A stored null gives a null field; any
                // number is passed to EpochDate.FromRawValue.
                int? infinityTemp = reader.GetNullableStruct<int>(0);
                this.infinity = (infinityTemp != null ? EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>.FromRawValue((int) infinityTemp) : (EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>?) null);
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            DrasaBex.Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[1];

            // Mirrors the load step: a null field exports null, and a set date exports its
            // RawValue as an int.
            ret[0] = (int?)(this.infinity != null ? ((EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>)this.infinity).RawValue : (int?) null);

            return ret;
        }

        public static EntranceTicketDateRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            EntranceTicketDateRow ret = new EntranceTicketDateRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            // The type is described as the nullable EpochDate, not as the raw int used in storage.
            case 0: return new DrasaBex.DBFieldInfo( "infinity", typeof(EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderInfinityEntranceTicket>?));
            default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Row keyed by a reward key that maps each card rarity to a list of drop reward items.
    /// </summary>
    public class DuelDropRewardRow : DrasaBex.IDocumentRow<string> {
        public EvtaRel.DictionaryField<EvtaRel.CardRarity, List<EvtaRel.DuelDropRewardItem>> rewards;
        /// <summary>
        /// Kept out of the exported field list; its value travels as the row key.
        /// </summary>
        public string rewardKey;

        private DrasaBex.ITableAccessorForRow<DuelDropRewardRow> accessor;

        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// Returns rewardKey unchanged, so a null rewardKey gives a null key.
        /// </summary>
        public String Key_INTERNAL { get { return rewardKey; } }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<DuelDropRewardRow>)accessor;
        }

        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        public DuelDropRewardRow() {
        }

        public DuelDropRewardRow(string rewardKey, EvtaRel.DictionaryField<EvtaRel.CardRarity, List<EvtaRel.DuelDropRewardItem>> rewards) {
            this.rewardKey = rewardKey;
            this.rewards = rewards;
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {
            // The key string becomes rewardKey directly, with no parsing.
            rewardKey = key;

            if(reader != null) {
                // The whole rarity-to-items dictionary is stored as one string at index 0 and
                // parsed by DictionaryField.FromRawValue.
                rewards = EvtaRel.DictionaryField<EvtaRel.CardRarity, List<EvtaRel.DuelDropRewardItem>>.FromRawValue(reader.GetClassOrThrow<string>( 0));
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Exports one slot holding the dictionary's raw string; the assertion rejects a null
        /// rewards field before it is used.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[1];

            DrasaBex.Assert.IsNotNull(this.rewards, "rewards: null이어서는 안 되는 타입입니다.");
            ret[0] = this.rewards.RawValue;

            return ret;
        }

        public static DuelDropRewardRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            DuelDropRewardRow ret = new DuelDropRewardRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        /// <summary>
        /// Only index 0 exists for this row; any other index throws ArgumentException.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            case 0: return new DrasaBex.DBFieldInfo( "rewards", typeof(EvtaRel.DictionaryField<EvtaRel.CardRarity, List<EvtaRel.DuelDropRewardItem>>));
            default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Singular row holding a ranking name and the id and name of one opponent.
    /// </summary>
    public class EliminationRow : DrasaBex.IDocumentSingularRow {
        public string rankingName;
        public long opponentUserId;
        public string opponentUserName;

        private DrasaBex.ITableAccessorForRow<EliminationRow> accessor;

        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        public String Key_INTERNAL { get { return String.Empty; } }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<EliminationRow>)accessor;
        }

        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        public EliminationRow() {
        }

        public EliminationRow(string rankingName, long opponentUserId, string opponentUserName) {
            this.rankingName = rankingName;
            this.opponentUserId = opponentUserId;
            this.opponentUserName = opponentUserName;
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        /// <summary>
        /// The key is not used; the three fields are read from positions 0 to 2.
        /// </summary>
        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {

            if(reader != null) {
                rankingName = reader.GetClassOrThrow<string>(0);
                // opponentUserId is read as a long, so the value stored at index 1 must be a long.
                opponentUserId = reader.GetStructOrThrow<long>(1);
                opponentUserName = reader.GetClassOrThrow<string>(2);
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            DrasaBex.Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Both string fields are asserted non-null before export; the long id needs no check.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[3];

            DrasaBex.Assert.IsNotNull(this.rankingName, "rankingName: null이어서는 안 되는 타입입니다.");
            ret[0] = this.rankingName;

            ret[1] = this.opponentUserId;

            DrasaBex.Assert.IsNotNull(this.opponentUserName, "opponentUserName: null이어서는 안 되는 타입입니다.");
            ret[2] = this.opponentUserName;

            return ret;
        }

        public static EliminationRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            EliminationRow ret = new EliminationRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        /// <summary>
        /// Describes the three fields in export order, with no default values given.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            case 0: return new DrasaBex.DBFieldInfo( "rankingName", typeof(string));
            case 1: return new DrasaBex.DBFieldInfo( "opponentUserId", typeof(long));
            case 2: return new DrasaBex.DBFieldInfo( "opponentUserName", typeof(string));
            default: throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// Row keyed by ranking name that records one season of play: match counts, tier, reward state,
    /// final rank and last play time.
    /// </summary>
    public class EliminationSeasonRecordRow : DrasaBex.IDocumentRow<string> {
        public int count;
        public int win;
        public int lose;
        public int concede;
        /// <summary>
        /// Starts as an empty list parsed from "[]", so a row built with the parameterless
        /// constructor passes the export null check for this field.
        /// </summary>
        public EvtaRel.ListField<long> recentMatchUserIds = EvtaRel.ListField<long>.FromRawValue("[]");
        public string tier;
        public int tierScore;
        public bool rewarded;
        /// <summary>
        /// Nullable, so a null finalRank is stored and restored as null.
        /// </summary>
        public int? finalRank;
        public DrasaBex.Timestamp lastDate;
        public string promoteRewardTier;
        public string rankingName;

        private DrasaBex.ITableAccessorForRow<EliminationSeasonRecordRow> accessor;

        private long docId = -1;
        public long DocId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }

        private long rowId = long.MinValue;
        public long RowId { get { DrasaBex.Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// The key is rankingName; it is filled from the key string on load and not written into
        /// the field list.
        /// </summary>
        public String Key_INTERNAL { get { return rankingName; } }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor) {
            this.accessor = (DrasaBex.ITableAccessorForRow<EliminationSeasonRecordRow>)accessor;
        }

        public void MarkAsChanged(String changeReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(String deleteReason) {
            if(accessor == null) {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        public EliminationSeasonRecordRow() {
        }

        /// <summary>
        /// The constructor argument replaces the "[]" initializer, so passing null for
        /// recentMatchUserIds fails the export assertion later.
        /// </summary>
        public EliminationSeasonRecordRow(string rankingName, int count, int win, int lose, int concede, EvtaRel.ListField<long> recentMatchUserIds, string tier, int tierScore, bool rewarded, int? finalRank, DrasaBex.Timestamp lastDate, string promoteRewardTier) {
            this.rankingName = rankingName;
            this.count = count;
            this.win = win;
            this.lose = lose;
            this.concede = concede;
            this.recentMatchUserIds = recentMatchUserIds;
            this.tier = tier;
            this.tierScore = tierScore;
            this.rewarded = rewarded;
            this.finalRank = finalRank;
            this.lastDate = lastDate;
            this.promoteRewardTier = promoteRewardTier;
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(long docId, long rowId) {
            DrasaBex.Assert.IsTrue(docId > 0, null);
            this.docId = docId;
            this.rowId = rowId;
        }

        void BuildFieldFrom_INTERNAL(String key, DrasaBex.FieldListReader reader) {
            // rankingName comes from the key even when reader is null.
            rankingName = key;

            if(reader != null) {
                count = reader.GetStructOrThrow<int>(0);
                win = reader.GetStructOrThrow<int>(1);
                lose = reader.GetStructOrThrow<int>(2);
                concede = reader.GetStructOrThrow<int>(3);
                // A missing value at index 4 becomes "[]", which parses to an empty list, the same
                // default GetFieldInfo gives.
                recentMatchUserIds = EvtaRel.ListField<long>.FromRawValue(reader.GetClassOrDefault<string>(4, "[]"));
                tier = reader.GetClassOrThrow<string>(5);
                // A missing tierScore becomes 0; the neighbouring counts and rewarded use the
                // OrThrow readers.
                tierScore = reader.GetStructOrDefault<int>(6, 0);
                rewarded = reader.GetStructOrThrow<bool>(7);
                // Index 8 is read as a nullable int and 10 as a nullable string, so null values at
                // these positions load as null.
                finalRank = reader.GetNullableStruct<int>(8);
                // lastDate is stored as its raw long and rebuilt with Timestamp.FromRawValue.
                lastDate = DrasaBex.Timestamp.FromRawValue(reader.GetStructOrThrow<long>(9));
                promoteRewardTier = reader.GetNullableClass<string>(10);
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL( long docId, long rowId, String key, DrasaBex.FieldListReader reader) {
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Writes eleven slots in reader order. Only recentMatchUserIds and tier are asserted
        /// non-null; finalRank and promoteRewardTier may export null.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL() {
            object[] ret = new object[11];

            ret[0] = this.count;

            ret[1] = this.win;

            ret[2] = this.lose;

            ret[3] = this.concede;

            DrasaBex.Assert.IsNotNull(this.recentMatchUserIds, "recentMatchUserIds: null이어서는 안 되는 타입입니다.");
            ret[4] = this.recentMatchUserIds.RawValue;

            DrasaBex.Assert.IsNotNull(this.tier, "tier: null이어서는 안 되는 타입입니다.");
            ret[5] = this.tier;

            ret[6] = this.tierScore;

            ret[7] = this.rewarded;

            ret[8] = (int?)this.finalRank;

            // Timestamp is written as its RawValue long, matching the long that
            // BuildFieldFrom_INTERNAL reads at index 9.
            ret[9] = this.lastDate.RawValue;

            ret[10] = this.promoteRewardTier;

            return ret;
        }

        /// <summary>
        /// As with the other rows, this returns a detached copy with only rowId and the fields set,
        /// not linked to any table.
        /// </summary>
        public static EliminationSeasonRecordRow CreateDummyFromLog(long rowId, String key, DrasaBex.FieldListReader reader) {
            EliminationSeasonRecordRow ret = new EliminationSeasonRecordRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }

        public static DrasaBex.DBFieldInfo GetFieldInfo(int index) {
            switch(index) {
            case 0: return new DrasaBex.DBFieldInfo( "count", typeof(int));
            case 1: return new DrasaBex.DBFieldInfo( "win", typeof(int));
            case 2: return new DrasaBex.DBFieldInfo( "lose", typeof(int));
            case 3: return new DrasaBex.DBFieldInfo( "concede", typeof(int));
            // The default here is a new empty list built from "[]", the same value used when the
            // stored value is missing.
            case 4: return new DrasaBex.DBFieldInfo( "recentMatchUserIds", typeof(EvtaRel.ListField<long>), EvtaRel.ListField<long>.FromRawValue("[]"));
            case 5: return new DrasaBex.DBFieldInfo( "tier", typeof(string));
            case 6: return new DrasaBex.DBFieldInfo( "tierScore", typeof(int), 0);
            case 7: return new DrasaBex.DBFieldInfo( "rewarded", typeof(bool));
            case 8: return new DrasaBex.DBFieldInfo( "finalRank", typeof(int?));
            case 9: return new DrasaBex.DBFieldInfo( "lastDate", typeof(DrasaBex.Timestamp));
            case 10: return new DrasaBex.DBFieldInfo( "promoteRewardTier", typeof(string));
            default: throw new ArgumentException();
            }
        }
    }
}
