/*
 * Holds a season's group name, order and running flag as the single row of its document table,
 * converted to and from a three-slot field list. BuildFrom_INTERNAL asserts the empty key, binds
 * the ids and then reads each slot with a throwing getter. Export asserts that groupName is
 * non-null. Changes and deletion go through an accessor that must be registered first.
 */
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
   public class SeasonInfoRow : IDocumentSingularRow, IRow
    {
        /// <summary>
        /// Starts null and has no reader default, so it must be set before export, which asserts it
        /// is non-null.
        /// </summary>
        public string groupName;
        public int order;
        public bool isRunning;
        private ITableAccessorForRow<SeasonInfoRow> accessor;
        private long docId = -1;
        private long rowId = long.MinValue;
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
        /// Empty for every instance, and BuildFrom_INTERNAL asserts the same of incoming keys
        /// because a singular table holds one row per document.
        /// </summary>
        public string Key_INTERNAL { get { return string.Empty; } }

        public SeasonInfoRow()
        {
        }

        public SeasonInfoRow(string groupName, int order, bool isRunning)
        {
            this.groupName = groupName;
            this.order = order;
            this.isRunning = isRunning;
        }

        void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
        {
            this.accessor = (ITableAccessorForRow<SeasonInfoRow>)accessor;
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
            Assert.IsTrue(docId > 0, null);

            this.docId = docId;
            this.rowId = rowId;
        }

        private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
        {
            if (reader != null)
            {
				// No slot here has a default, which matches GetFieldInfo passing none; each uses
				// the throwing getter.
				groupName = reader.GetClassOrThrow<string>(0);
				order = reader.GetStructOrThrow<int>(1);
				isRunning = reader.GetStructOrThrow<bool>(2);
            }
        }

        void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
        {
            Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
            ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
            BuildFieldFrom_INTERNAL(key, reader);
        }

        object[] IRow.ExportFieldList_INTERNAL()
        {
            object[] fieldListResult = new object[3];
			// Slot order is groupName, order, isRunning, the same as BuildFieldFrom_INTERNAL reads
			// and GetFieldInfo reports.
			Assert.IsNotNull(groupName, "groupName: null이어서는 안 되는 타입입니다.");fieldListResult[0] = groupName;fieldListResult[1] = order;fieldListResult[2] = isRunning;
            return fieldListResult;
        }

        public static SeasonInfoRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
        {
            // The dummy gets its rowId and fields but no docId or accessor, so MarkAsChanged and
            // Delete on it throw InvalidOperationException.
            SeasonInfoRow dummy = new SeasonInfoRow();
            dummy.rowId = rowId;
            dummy.BuildFieldFrom_INTERNAL(key, reader);
            return dummy;
        }

        public static DBFieldInfo GetFieldInfo(int index)
        {
            // Indices other than 0 to 2 throw ArgumentException.
            switch (index) {
            case 0: return new DBFieldInfo("groupName", typeof(string));
            case 1: return new DBFieldInfo("order", typeof(int));
            case 2: return new DBFieldInfo("isRunning", typeof(bool));
            default: throw new ArgumentException();
            }
        }

    }



}
