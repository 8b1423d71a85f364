/*
 * Stores one event stage group's day and two daily counters as a DrasaBex row keyed by
 * eventStageGroupId. Loading registers the document and row ids, then reads three slots: today as
 * an int raw value, then the free-enter count and the paid-clear count. Export writes the same
 * three slots back in that order. A table accessor must be registered before MarkAsChanged or
 * Delete, which otherwise throw InvalidOperationException.
 */
namespace ClientMV.Protocol
{
    public class EventStageGroupRecordRow : DrasaBex.IDocumentRow<System.String>, DrasaBex.IRow
    {
        /// <summary>
        /// Stored in slot 0 as its int raw value and rebuilt with FromRawValue on load.
        /// </summary>
        public EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderEventStage> today;
        public int todayFreeEnterCount;
        public int todayPaidClearCount;

        /// <summary>
        /// This is the row key. It is not among the three stored slots and is restored from the key
        /// argument on load.
        /// </summary>
        public string eventStageGroupId;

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

        public string Key_INTERNAL
        {
            get
            {
                return eventStageGroupId;
            }
        }

        private DrasaBex.ITableAccessorForRow<EventStageGroupRecordRow> accessor;

        /// <summary>
        /// Stays at -1 until RegisterToDocument_INTERNAL, which asserts a positive id. The DocId
        /// and RowId getters assert on it.
        /// </summary>
        private long docId = -1;
        private long rowId = long.MinValue;

        public EventStageGroupRecordRow()
        {
        }

        public EventStageGroupRecordRow(System.String eventStageGroupId, EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderEventStage> today, int todayFreeEnterCount, int todayPaidClearCount)
        {
            this.eventStageGroupId = eventStageGroupId;
            this.today = today;
            this.todayFreeEnterCount = todayFreeEnterCount;
            this.todayPaidClearCount = todayPaidClearCount;
        }

        void DrasaBex.IRow.RegisterTableAccessor_INTERNAL(DrasaBex.ITableAccessorForRow accessor)
        {
            // The cast types the accessor for this row. An accessor for a different row type
            // throws InvalidCastException.
            this.accessor = (DrasaBex.ITableAccessorForRow<global::ClientMV.Protocol.EventStageGroupRecordRow>)accessor;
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
        /// The key is assigned even when reader is null. All three slots use the OrThrow getters,
        /// so none has a default; GetFieldInfo likewise declares none.
        /// </summary>
        private void BuildFieldFrom_INTERNAL(System.String key, DrasaBex.FieldListReader reader)
        {
            this.eventStageGroupId = key;

            if (reader != null)
            {
                this.today = EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderEventStage>.FromRawValue(reader.GetStructOrThrow<int>(0));
                this.todayFreeEnterCount = reader.GetStructOrThrow<int>(1);
                this.todayPaidClearCount = reader.GetStructOrThrow<int>(2);
            }
        }

        void DrasaBex.IRow.BuildFrom_INTERNAL(System.Int64 docId, System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            ((DrasaBex.IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            this.BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] DrasaBex.IRow.ExportFieldList_INTERNAL()
        {
            // Builds the array straight from the fields. For example, a today raw value of 3, 2
            // free entries and 1 paid clear give [3, 2, 1]. No assertions are made here.
            object[] fields = new object[3]{this.today.RawValue,this.todayFreeEnterCount,this.todayPaidClearCount};
            return fields;
        }

        /// <summary>
        /// Rebuilds a detached row from a log entry. rowId and the key are set, but docId stays -1
        /// and no accessor is attached, so edits through this object throw.
        /// </summary>
        public static EventStageGroupRecordRow CreateDummyFromLog(System.Int64 rowId, System.String key, DrasaBex.FieldListReader reader)
        {
            EventStageGroupRecordRow obj = new EventStageGroupRecordRow();
            obj.rowId = rowId;
            obj.BuildFieldFrom_INTERNAL(key, reader);
            return obj;
        }

        /// <summary>
        /// Indices 0 to 2 must match the read and export order. Any other index throws
        /// ArgumentException.
        /// </summary>
        public static DrasaBex.DBFieldInfo GetFieldInfo(System.Int32 index)
        {
            switch (index)
            {
                case 0:
                    return new DrasaBex.DBFieldInfo("today", typeof (EvtaRel.EpochDate<EvtaRel.EpochDateBorder.BorderEventStage>));
                case 1:
                    return new DrasaBex.DBFieldInfo("todayFreeEnterCount", typeof (int));
                case 2:
                    return new DrasaBex.DBFieldInfo("todayPaidClearCount", typeof (int));
                default:
                    throw new System.ArgumentException();
            }
        }
    }
}
