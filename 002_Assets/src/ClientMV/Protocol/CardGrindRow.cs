/*
 * Represents one document-table row keyed by card name, holding a count and an end time. The table
 * side calls BuildFrom_INTERNAL to attach the document and row ids and load fields from a reader.
 * It calls RegisterTableAccessor_INTERNAL to link a transaction accessor, and
 * ExportFieldList_INTERNAL to write the fields back in the order GetFieldInfo describes.
 * MarkAsChanged and Delete only work after an accessor is registered.
 */
using System;
using Newtonsoft.Json;
using DrasaBex;
using UnityEngine;

namespace ClientMV.Protocol
{
    public class CardGrindRow : IDocumentRow<EvtaRel.CardName>
    {
        public int count;
        public Timestamp endTime;
        public EvtaRel.CardName cardName;

        public CardGrindRow() {}
        public CardGrindRow(EvtaRel.CardName cardName,int count, Timestamp endTime)
        {
            this.cardName = cardName;
            this.count = count;
            this.endTime = endTime;
        }

        /// <summary>
        /// Stays -1 until RegisterToDocument_INTERNAL sets it. The RowId getter also checks this
        /// field rather than rowId, so both ids are unreadable until registration.
        /// </summary>
        private long docId = -1;

        public long DocId { get {
            Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
            return docId;
        }}

        private long rowId = long.MinValue;

        public long RowId { get {
            Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
            return rowId;
        }}
        
        /// <summary>
        /// The table key is the card name's string form, which BuildFieldFrom_INTERNAL parses back
        /// with FromRawValue.
        /// </summary>
        public string Key_INTERNAL { get { return cardName.ToString(); } }
        private ITableAccessorForRow<CardGrindRow> accessor;
			
        /// <summary>
        /// The cast throws InvalidCastException if the table passes an accessor for a different row
        /// type.
        /// </summary>
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) {
            this.accessor = (ITableAccessorForRow<CardGrindRow>) accessor;
        }
        
        public void MarkAsChanged(string changeReason)
        {
            if(accessor == null)
            {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.MarkAsChanged(this, changeReason);
        }
        public void Delete(string deleteReason)
        {
            if(accessor == null)
            {
                throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            }
            accessor.Delete(this, deleteReason);
        }

        void IRow.RegisterToDocument_INTERNAL(long docId,long rowId) {
            // Requires a document id above zero, which is stricter than the DocId getter's
            // non-negative check.
            Assert.IsTrue(docId > 0);
            this.docId = docId;
            this.rowId = rowId;
        }

        void BuildFieldFrom_INTERNAL(string key,FieldListReader reader) {
            // The key is parsed before the reader check, so the card name is set even when reader
            // is null.
            cardName = EvtaRel.EnumImpl<EvtaRel.CardName>.FromRawValue(key);

            if(reader != null) //첫 추가시에는 merge가 일어나지 않으니, copy에 사용한다.
            {
                // Positions 0 and 1 must match ExportFieldList_INTERNAL and GetFieldInfo. endTime
                // is stored as its raw Int64 value.
                count = reader.GetStructOrThrow<int>(0);
                endTime = Timestamp.FromRawValue(reader.GetStructOrThrow<System.Int64>(1));
            }
        }
        
        void IRow.BuildFrom_INTERNAL(long docId,long rowId,string key,FieldListReader reader) {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL() {
            return new object[2] {
                    count,
                    endTime.RawValue
            };
        }
        
        /// <summary>
        /// Builds a detached row for log replay. rowId is set, but docId stays -1 and no accessor
        /// is attached, so the DocId and RowId assertions fail, and MarkAsChanged and Delete throw
        /// InvalidOperationException.
        /// </summary>
        public static CardGrindRow CreateDummyFromLog(long rowId,string key,FieldListReader reader)
        {
            var ret = new CardGrindRow();
            ret.rowId = rowId;
            ret.BuildFieldFrom_INTERNAL(key, reader);
            return ret;
        }
        
        /// <summary>
        /// Describes the exported fields by position. Any index other than 0 or 1 throws
        /// ArgumentException.
        /// </summary>
        public static DBFieldInfo GetFieldInfo(int index) {
            switch(index)
            {
                case 0: return new DBFieldInfo("count",typeof(int));
                case 1: return new DBFieldInfo("endTime",typeof(Timestamp));
                default: throw new ArgumentException();
            }    
        }
    }
}
