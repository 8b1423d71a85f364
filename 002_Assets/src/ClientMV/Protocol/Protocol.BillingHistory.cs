/*
 * Row type for a billing history table in the document database, keyed by order id and holding the
 * stamp token, product id, payload, market and time. The framework attaches a table accessor and a
 * document position through the IRow members. It fills the fields from a FieldListReader by index
 * and exports them in the same index order, and GetFieldInfo names the same five slots. Change and
 * delete calls work only on rows that have an accessor attached.
 */
using System;

using DrasaBex;

namespace ClientMV.Protocol
{
    public class BillingHistoryRow : IDocumentRow<string>
    {
        public string orderId;
        public string stampToken;
        public string productId;
        public string payload;
        public string market;
        public Timestamp time;

        public BillingHistoryRow() { }
        public BillingHistoryRow(string orderId, string stampToken, string productId, string payload, string market, Timestamp time)
        {
            this.orderId = orderId;
            this.stampToken = stampToken;
            this.productId = productId;
            this.payload = payload;
            this.market = market;
            this.time = time;
        }

        #region Distributed Database Accessor

        private ITableAccessorForRow<BillingHistoryRow> accessor;
        /// <summary>
        /// -1 marks a row not yet added to a table; RegisterToDocument_INTERNAL sets it to a
        /// positive value.
        /// </summary>
        private long docId = -1;
        private long rowId = long.MinValue;

        /// <summary>
        /// Both getters assert on docId, so RowId is unavailable until the row is registered, even
        /// when rowId has been set.
        /// </summary>
        public long DocId  {  get {  Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");  return docId; }  }
        public long RowId { get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

        /// <summary>
        /// 이 로우의 Primary Key를 가져옵니다. (ID가 아닙니다!)
        /// </summary>
        public string Key_INTERNAL { get { return orderId; } }

        /// <summary>
        /// 이 객체에 트랜잭션 관련 객체를 연결합니다. (이 메소드는 프레임워크 내부에서 호출합니다)
        /// </summary>
        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<BillingHistoryRow>)accessor;
        }

        /// <summary>
        /// 트랜잭션 안에서 로우를 탐색해서 받아왔을 때, 이 로우에 변경이 있다는 것을 명시합니다.
        /// </summary>
        public void MarkAsChanged(string changeReason)
        {
            // A row without an accessor, such as one built by its constructors or by
            // CreateDummyFromLog, throws instead of recording the change.
            if (accessor == null)
            {
                string msg =
                    $"이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.";
                throw new InvalidOperationException(msg);
            }

            accessor.MarkAsChanged(this, changeReason);
        }

        /// <summary>
        /// 트랜잭션 안에서 로우를 탐색해서 받아왔을 때, 이 로우를 삭제한다는 것을 명시합니다.
        /// </summary>
        public void Delete(string deleteReason)
        {
            if (accessor == null)
            {
                string msg =
                    $"이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.";
                throw new InvalidOperationException(msg);
            }

            accessor.Delete(this, deleteReason);
        }

        void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
        {
            // Registration requires a positive docId.
            Assert.IsTrue(docId > 0);
            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            // The key is set even when reader is null; the other fields then keep their previous
            // values.
            this.orderId = key;
            if (reader != null)
            {
                // Slots 0 to 4 must match ExportFieldList_INTERNAL and GetFieldInfo. Time travels
                // as its raw long value.
                this.stampToken = reader.GetClassOrThrow<string>(0);
                this.productId = reader.GetClassOrThrow<string>(1);
                this.payload = reader.GetClassOrThrow<string>(2);
                this.market = reader.GetClassOrThrow<string>(3);
                this.time = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(4));
            }
        }

        // IRow.RegisterToDocument_INTERNAL 와 BuildFieldFrom_INTERNAL을 모두 호출합니다.
        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            // The strings must be non-null before export. Time is written as Timestamp.RawValue,
            // the form BuildFieldFrom_INTERNAL reads back.
            object[] fields = new object[5];
            Assert.IsNotNull(stampToken, "stampToken: null이어서는 안 되는 타입입니다.");
            fields[0] = stampToken;
            Assert.IsNotNull(productId, "productId: null이어서는 안 되는 타입입니다.");
            fields[1] = productId;
            Assert.IsNotNull(payload, "payload: null이어서는 안 되는 타입입니다.");
            fields[2] = payload;
            Assert.IsNotNull(market, "market: null이어서는 안 되는 타입입니다.");
            fields[3] = market;
            fields[4] = time.RawValue;
            return fields;
        }

        /// <summary>
        /// Builds a detached row from a log entry. Its rowId and fields are set, but docId stays -1
        /// and no accessor is attached, so DocId, RowId, MarkAsChanged and Delete fail on it.
        /// </summary>
        public static BillingHistoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            var dummyRow = new BillingHistoryRow();
            dummyRow.rowId = rowId;
            dummyRow.BuildFieldFrom_INTERNAL(key, reader);
            return dummyRow;
        }
        public static DBFieldInfo GetFieldInfo(int index)
        {
            switch (index)
            {
                case 0: return new DBFieldInfo("stampToken", typeof(string));
                case 1: return new DBFieldInfo("productId", typeof(string));
                case 2: return new DBFieldInfo("payload", typeof(string));
                case 3: return new DBFieldInfo("market", typeof(string));
                case 4: return new DBFieldInfo("time", typeof(Timestamp));
                // Any index outside 0 to 4 throws ArgumentException.
                default: throw new ArgumentException(); 
            }
        }

        #endregion
    }
}
