/*
 * Defines two row types that convert between in-memory objects and a DrasaBex table through field
 * lists addressed by slot index. Loading goes through BuildFrom_INTERNAL, which first records the
 * document and row ids and then fills fields from a FieldListReader. Saving goes through
 * ExportFieldList_INTERNAL, which writes the same slots into an object array. GetFieldInfo gives
 * each slot's name, type and optional default. Edits need a table accessor registered first,
 * because MarkAsChanged and Delete forward to it and throw without it. BlitzChallengeRow always
 * has an empty key; BlitzChallengeSeasonRecordRow is keyed by its rankingName.
 */
namespace ClientMV.Protocol
{
    /// <summary>
    /// A singular row whose key is always empty. The stored slots are 0 rankingName, 1
    /// opponentUserId, 2 opponentUserName and 3 deckIndex, so slot order differs from the order the
    /// fields are declared in.
    /// </summary>
    public class BlitzChallengeRow : DrasaBex.IDocumentSingularRow, DrasaBex.IRow
    {
        public string rankingName;
        public int deckIndex;
        public long opponentUserId;
        public string opponentUserName;

        /// <summary>
        /// The guard checks docId, not rowId. docId stays -1 until RegisterToDocument_INTERNAL
        /// runs, so reading this before the row is added fails the assertion.
        /// </summary>
        public System.Int64 RowId
        {
            get
            {
                DrasaBex.Assert.IsTrue(this.docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
                return this.rowId;
            }
        }

        /// <summary>
        /// Holds the same -1 guard as RowId, so the value is readable only once the row has been
        /// registered to a document.
        /// </summary>
        public long DocId
        {
            get
            {
                DrasaBex.Assert.IsTrue(this.docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
                return this.docId;
            }
        }

        /// <summary>
        /// Returns an empty key for every instance, the same value that BuildFrom_INTERNAL asserts
        /// on load.
        /// </summary>
        public string Key_INTERNAL
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Set by RegisterTableAccessor_INTERNAL. While it is null, MarkAsChanged and Delete throw
        /// InvalidOperationException.
        /// </summary>
        private DrasaBex.ITableAccessorForRow<BlitzChallengeRow> accessor;

        /// <summary>
        /// A value of -1 marks an unregistered row. Registration asserts docId &gt; 0, so a
        /// registered row has a docId of at least 1.
        /// </summary>
        private long docId = -1;
        /// <summary>
        /// Stays at long.MinValue until RegisterToDocument_INTERNAL or CreateDummyFromLog sets it.
        /// </summary>
        private long rowId = long.MinValue;

        public BlitzChallengeRow()
        {
        }

        /// <summary>
        /// Builds a detached row with no accessor and a docId of -1. It can't be edited through
        /// MarkAsChanged or Delete until a table registers it.
        /// </summary>
        public BlitzChallengeRow(string rankingName, int deckIndex, long opponentUserId, string opponentUserName)
        {
            this.rankingName = rankingName;
            this.deckIndex = deckIndex;
            this.opponentUserId = opponentUserId;
            this.opponentUserName = opponentUserName;
        }

        /// <summary>
        /// The cast types the accessor for this row. An accessor for another row type throws
        /// InvalidCastException, while null leaves the row detached.
        /// </summary>
        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor)
        {
            this.accessor = (DrasaBex.ITableAccessorForRow<global::ClientMV.Protocol.BlitzChallengeRow>)accessor;
        }

        /// <summary>
        /// Hands this row and the reason to the owning table accessor. The row itself records
        /// nothing about the change.
        /// </summary>
        public void MarkAsChanged(string changeReason)
        {
            if (this.accessor == null)
            {
                throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            this.accessor.MarkAsChanged(this, changeReason);
        }

        /// <summary>
        /// Deletion also goes through the accessor with a reason, and the same detached check
        /// applies as in MarkAsChanged.
        /// </summary>
        public void Delete(string deleteReason)
        {
            if (this.accessor == null)
            {
                throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            this.accessor.Delete(this, deleteReason);
        }

        /// <summary>
        /// The assertion rejects a docId of 0 or below. rowId is stored as given, with no check.
        /// </summary>
        void DrasaBex.IRow.RegisterToDocument_INTERNAL(System.Int64 docId, System.Int64 rowId)
        {
            DrasaBex.Assert.IsTrue(docId > 0);
            this.docId = docId;
            this.rowId = rowId;
        }

        /// <summary>
        /// The key argument is unused here because a singular row holds no key field. With a null
        /// reader every field keeps its current value, so a fresh object stays at its defaults.
        /// Slots 0 to 2 go through the OrThrow getters, while slot 3 passes 0 as its default, the
        /// same default GetFieldInfo declares.
        /// </summary>
        private void BuildFieldFrom_INTERNAL(System.String key, DrasaBex.FieldListReader reader)
        {
            if (reader != null)
            {
                this.rankingName = reader.GetClassOrThrow<string>(0);
                this.deckIndex = reader.GetStructOrDefault<int>(3, 0);
                this.opponentUserId = reader.GetStructOrThrow<long>(1);
                this.opponentUserName = reader.GetClassOrThrow<string>(2);
            }
        }

        /// <summary>
        /// Ids are registered before fields are read. Any key other than the empty one fails the
        /// assertion.
        /// </summary>
        void DrasaBex.IRow.BuildFrom_INTERNAL(System.Int64 docId, System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            DrasaBex.Assert.IsTrue(key == "", "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");

            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Fills four slots in slot order rather than declaration order. For example, rankingName
        /// "A", opponentUserId 7, opponentUserName "B" and deckIndex 2 give ["A", 7, "B", 2]. Both
        /// strings are asserted non-null.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL()
        {
            object[] fields = new object[4];
            DrasaBex.Assert.IsNotNull(this.rankingName, "rankingName: null이어서는 안 되는 타입입니다.");
            fields[0] = this.rankingName;
            fields[3] = this.deckIndex;
            fields[1] = this.opponentUserId;
            DrasaBex.Assert.IsNotNull(this.opponentUserName, "opponentUserName: null이어서는 안 되는 타입입니다.");
            fields[2] = this.opponentUserName;
            return fields;
        }

        /// <summary>
        /// Rebuilds a row from a log entry without attaching it. rowId is set, but docId stays -1
        /// and accessor stays null, so the RowId and DocId assertions fail on this object and
        /// MarkAsChanged or Delete throw.
        /// </summary>
        public static BlitzChallengeRow CreateDummyFromLog(System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            BlitzChallengeRow obj = new BlitzChallengeRow();
            obj.rowId = rowId;
            obj.BuildFieldFrom_INTERNAL(key, reader);
            return obj;
        }

        /// <summary>
        /// Describes one slot by its index. These indices must stay in step with
        /// BuildFieldFrom_INTERNAL and ExportFieldList_INTERNAL. Only deckIndex carries a default
        /// (0). Any index outside 0 to 3 throws ArgumentException.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(System.Int32 index)
        {
            switch (index)
            {
                case 0:
                    return new DrasaBex.DBFieldInfo("rankingName", typeof (string));
                case 3:
                    return new DrasaBex.DBFieldInfo("deckIndex", typeof (int), 0);
                case 1:
                    return new DrasaBex.DBFieldInfo("opponentUserId", typeof (long));
                case 2:
                    return new DrasaBex.DBFieldInfo("opponentUserName", typeof (string));
                default:
                    throw new System.ArgumentException();
            }
        }
    }


    /// <summary>
    /// A keyed row. rankingName is the key and is not among the 13 stored slots (0 count through 12
    /// promoteRewardTier); on load it comes back from the key argument. Unlike BlitzChallengeRow,
    /// slot order here matches declaration order.
    /// </summary>
    public class BlitzChallengeSeasonRecordRow : DrasaBex.IDocumentRow<System.String>, DrasaBex.IRow
    {
        public int count;
        public int win;
        public int lose;
        public int concede;
        /// <summary>
        /// Starts from the raw value "[]" rather than null. The same raw value serves as the
        /// default for slot 4.
        /// </summary>
        public EvtaRel.ListField<System.Int64> recentMatchUserIds = EvtaRel.ListField<System.Int64>.FromRawValue("[]");
        public string tier;
        public int tierScore;
        public bool rewarded;
        /// <summary>
        /// Nullable. Slot 8 may hold no value, and exporting an empty int? boxes to null.
        /// </summary>
        public System.Nullable<int> finalRank;
        /// <summary>
        /// Kept in memory as a Timestamp but stored in slot 9 as its long raw value.
        /// </summary>
        public DrasaBex.Timestamp lastDate;
        public int winningStreak;
        public int highestWinningStreak;
        /// <summary>
        /// Read with GetNullableClass and not asserted on export, so null round-trips, unlike tier.
        /// </summary>
        public string promoteRewardTier;

        public string rankingName;

        public System.Int64 RowId
        {
            get
            {
                DrasaBex.Assert.IsTrue(this.docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
                return this.rowId;
            }
        }

        public long DocId
        {
            get
            {
                DrasaBex.Assert.IsTrue(this.docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
                return this.docId;
            }
        }

        /// <summary>
        /// Returns rankingName, which is whatever BuildFieldFrom_INTERNAL copied from the key
        /// argument or the constructor set.
        /// </summary>
        public string Key_INTERNAL
        {
            get
            {
                return rankingName;
            }
        }

        private DrasaBex.ITableAccessorForRow<BlitzChallengeSeasonRecordRow> accessor;

        private long docId = -1;
        private long rowId = long.MinValue;

        public BlitzChallengeSeasonRecordRow()
        {
        }

        public BlitzChallengeSeasonRecordRow(string rankingName, int count, int win, int lose, int concede, EvtaRel.ListField<System.Int64> recentMatchUserIds, string tier, int tierScore, bool rewarded, System.Nullable<System.Int32> finalRank, DrasaBex.Timestamp lastDate, int winningStreak, int highestWinningStreak, string promoteRewardTier)
        {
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
            this.winningStreak = winningStreak;
            this.highestWinningStreak = highestWinningStreak;
            this.promoteRewardTier = promoteRewardTier;
        }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor)
        {
            this.accessor = (DrasaBex.ITableAccessorForRow<global::ClientMV.Protocol.BlitzChallengeSeasonRecordRow>)accessor;
        }

        public void MarkAsChanged(string changeReason)
        {
            if (this.accessor == null)
            {
                throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            this.accessor.MarkAsChanged(this, changeReason);
        }

        public void Delete(string deleteReason)
        {
            if (this.accessor == null)
            {
                throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }

            this.accessor.Delete(this, deleteReason);
        }

        void DrasaBex.IRow.RegisterToDocument_INTERNAL(System.Int64 docId, System.Int64 rowId)
        {
            DrasaBex.Assert.IsTrue(docId > 0);
            this.docId = docId;
            this.rowId = rowId;
        }

        /// <summary>
        /// The key is copied into rankingName even when reader is null, so every loaded row gets
        /// its key. Defaults are supplied for slots 4, 6, 10 and 11 ("[]", 0, 0, 0). Slots 8 and 12
        /// are read as nullable, and the remaining slots use the OrThrow getters. Slots 4 and 9
        /// arrive as raw values and are rebuilt with FromRawValue.
        /// </summary>
        private void BuildFieldFrom_INTERNAL(System.String key, DrasaBex.FieldListReader reader)
        {
            this.rankingName = key;

            if (reader != null)
            {
                this.count = reader.GetStructOrThrow<int>(0);
                this.win = reader.GetStructOrThrow<int>(1);
                this.lose = reader.GetStructOrThrow<int>(2);
                this.concede = reader.GetStructOrThrow<int>(3);
                this.recentMatchUserIds = EvtaRel.ListField<System.Int64>.FromRawValue(reader.GetClassOrDefault<string>(4, "[]"));
                this.tier = reader.GetClassOrThrow<string>(5);
                this.tierScore = reader.GetStructOrDefault<int>(6, 0);
                this.rewarded = reader.GetStructOrThrow<bool>(7);
                this.finalRank = reader.GetNullableStruct<int>(8);
                this.lastDate = DrasaBex.Timestamp.FromRawValue(reader.GetStructOrThrow<long>(9));
                this.winningStreak = reader.GetStructOrDefault<int>(10, 0);
                this.highestWinningStreak = reader.GetStructOrDefault<int>(11, 0);
                this.promoteRewardTier = reader.GetNullableClass<string>(12);
            }
        }

        /// <summary>
        /// Registers the ids before reading fields. There is no key assertion here, unlike the
        /// singular row, because any key becomes rankingName.
        /// </summary>
        void DrasaBex.IRow.BuildFrom_INTERNAL(System.Int64 docId, System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }

        /// <summary>
        /// Writes the 13 slots in declaration order, converting recentMatchUserIds and lastDate to
        /// their raw values. recentMatchUserIds and tier are asserted non-null; finalRank and
        /// promoteRewardTier may be null.
        /// </summary>
        object[] DrasaBex.IRow.ExportFieldList_INTERNAL()
        {
            object[] fields = new object[13]{null,null,null,null,null,null,null,null,null,null,null,null,null};
            fields[0] = this.count;
            fields[1] = this.win;
            fields[2] = this.lose;
            fields[3] = this.concede;
            DrasaBex.Assert.IsNotNull(this.recentMatchUserIds, "recentMatchUserIds: null이어서는 안 되는 타입입니다.");
            fields[4] = this.recentMatchUserIds.RawValue;
            DrasaBex.Assert.IsNotNull(this.tier, "tier: null이어서는 안 되는 타입입니다.");
            fields[5] = this.tier;
            fields[6] = this.tierScore;
            fields[7] = this.rewarded;
            fields[8] = this.finalRank;
            fields[9] = this.lastDate.RawValue;
            fields[10] = this.winningStreak;
            fields[11] = this.highestWinningStreak;
            fields[12] = this.promoteRewardTier;
            return fields;
        }

        /// <summary>
        /// Works like BlitzChallengeRow.CreateDummyFromLog and leaves the object detached in the
        /// same way, except that rankingName is restored from the key.
        /// </summary>
        public static BlitzChallengeSeasonRecordRow CreateDummyFromLog(System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            BlitzChallengeSeasonRecordRow obj = new BlitzChallengeSeasonRecordRow();
            obj.rowId = rowId;
            obj.BuildFieldFrom_INTERNAL(key, reader);
            return obj;
        }

        /// <summary>
        /// The defaults for slots 4, 6, 10 and 11 match the ones used when reading. Any index
        /// outside 0 to 12 throws ArgumentException.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(System.Int32 index)
        {
            switch (index)
            {
                case 0:
                    return new DrasaBex.DBFieldInfo("count", typeof (int));
                case 1:
                    return new DrasaBex.DBFieldInfo("win", typeof (int));
                case 2:
                    return new DrasaBex.DBFieldInfo("lose", typeof (int));
                case 3:
                    return new DrasaBex.DBFieldInfo("concede", typeof (int));
                case 4:
                    return new DrasaBex.DBFieldInfo("recentMatchUserIds", typeof (EvtaRel.ListField<System.Int64>), EvtaRel.ListField<System.Int64>.FromRawValue("[]"));
                case 5:
                    return new DrasaBex.DBFieldInfo("tier", typeof (string));
                case 6:
                    return new DrasaBex.DBFieldInfo("tierScore", typeof (int), 0);
                case 7:
                    return new DrasaBex.DBFieldInfo("rewarded", typeof (bool));
                case 8:
                    return new DrasaBex.DBFieldInfo("finalRank", typeof (int?));
                case 9:
                    return new DrasaBex.DBFieldInfo("lastDate", typeof (DrasaBex.Timestamp));
                case 10:
                    return new DrasaBex.DBFieldInfo("winningStreak", typeof (int), 0);
                case 11:
                    return new DrasaBex.DBFieldInfo("highestWinningStreak", typeof (int), 0);
                case 12:
                    return new DrasaBex.DBFieldInfo("promoteRewardTier", typeof (string));
                default:
                    throw new System.ArgumentException();
            }
        }
    }
}
