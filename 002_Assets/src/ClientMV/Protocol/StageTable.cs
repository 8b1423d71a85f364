/*
 * Maps a row of progress values, keyed by stage type, to and from the storage layer's field lists,
 * and any stored field may be null. Strings are read with GetNullableClass, and stageUid and
 * lastUpdateTime with GetNullableStruct. The time is kept as a raw long in storage and as a
 * Timestamp? in memory. Positions 0 through 5 are shared by BuildFieldFrom_INTERNAL,
 * ExportFieldList_INTERNAL and GetFieldInfo. The table attaches rows with BuildFrom_INTERNAL and
 * registers the accessor that MarkAsChanged and Delete rely on.
 */
using System;
using System.Net.Sockets;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
    public class StageRow : IDocumentRow<StageType>
    {
        public string nowPlaying;
        public string lastPlayed;
        public string maxFinished;
        public long? stageUid;
        public Timestamp? lastUpdateTime;
        public string lifetimeMaxFinished;
        public StageType stageType;
        private ITableAccessorForRow<StageRow> accessor;
        private long docId = -1L;
        /// <summary>
        /// Holds long.MinValue until the row is registered or built from a log entry.
        /// </summary>
        private long rowId = long.MinValue;

        public StageRow() { }
        public StageRow(StageType stageType, string nowPlaying, string lastPlayed, string maxFinished, long? stageUid, Timestamp? lastUpdateTime, string lifetimeMaxFinished)
        {
            this.stageType = stageType;
            this.nowPlaying = nowPlaying;
            this.lastPlayed = lastPlayed;
            this.maxFinished = maxFinished;
            this.stageUid = stageUid;
            this.lastUpdateTime = lastUpdateTime;
            this.lifetimeMaxFinished = lifetimeMaxFinished;
        }

        public long DocId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }
        public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// The key is the stage type's text, and StageType.FromRawValue must read it back in
        /// BuildFieldFrom_INTERNAL.
        /// </summary>
        public string Key_INTERNAL { get { return stageType.ToString(); } }
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<StageRow>)accessor; }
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
            stageType = StageType.FromRawValue(key);
            // A null reader leaves every field null, and export writes those back as nulls without
            // any assertion.
            if (reader != null)
            {
                nowPlaying = reader.GetNullableClass<string>(0);
                lastPlayed = reader.GetNullableClass<string>(1);
                maxFinished = reader.GetNullableClass<string>(2);
                // Boxed as long? on export, so a value becomes a boxed long and null stays null.
                stageUid = reader.GetNullableStruct<long>(3);
                {
                    // The block scopes the raw value. A stored null gives a null lastUpdateTime,
                    // while a stored long is turned into a Timestamp by FromRawValue.
                    long? lastUpdateTime_raw = reader.GetNullableStruct<long>(4);
                    this.lastUpdateTime = lastUpdateTime_raw.HasValue ? Timestamp.FromRawValue(lastUpdateTime_raw.Value) : (Timestamp?)null;
                }
                lifetimeMaxFinished = reader.GetNullableClass<string>(5);
            }
        }
        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }
        object[] IRow.ExportFieldList_INTERNAL()
        {
            // Position 4 mirrors the read: a null lastUpdateTime is written as a null long?, and
            // otherwise as its RawValue.
            return new object[] {
                nowPlaying,
                lastPlayed,
                maxFinished,
                stageUid,
                lastUpdateTime == null ? (long?) null : lastUpdateTime.Value.RawValue,
                lifetimeMaxFinished
            };
        }

        public static StageRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var ret = new StageRow();
            // Only rowId is copied, so docId keeps -1 and no accessor is set; the result cannot be
            // marked changed or deleted.
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0: return new DBFieldInfo("nowPlaying", typeof(string));
                case 1: return new DBFieldInfo("lastPlayed", typeof(string));
                case 2: return new DBFieldInfo("maxFinished", typeof(string));
                case 3: return new DBFieldInfo("stageUid", typeof(long?));
                // Reported as Timestamp? even though the stored value is a nullable long; indices
                // above 5 throw ArgumentException.
                case 4: return new DBFieldInfo("lastUpdateTime", typeof(Timestamp?));
                case 5: return new DBFieldInfo("lifetimeMaxFinished", typeof(string));
                default: throw new ArgumentException();
            }
        }
    }
}
