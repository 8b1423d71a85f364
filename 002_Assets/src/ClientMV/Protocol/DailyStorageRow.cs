/*
 * Holds one keyless row, an EpochDate typed by BorderGuild and a card donation count, and converts
 * it between a two-slot field list and this object. BuildFrom_INTERNAL asserts the key is empty,
 * stores the ids, then reads the fields. RegisterTableAccessor_INTERNAL supplies the accessor that
 * MarkAsChanged and Delete forward to. The slot order, 0 for date and 1 for cardDonationCount, is
 * shared by reading, export and GetFieldInfo.
 */
using System;
using DrasaBex;
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;



namespace ClientMV.Protocol
{
    public class DailyStorageRow : IDocumentSingularRow
    {
        public EpochDate<EpochDateBorder.BorderGuild> date;
        public int cardDonationCount;

		ITableAccessorForRow<DailyStorageRow> accessor;
		/// <summary>
		/// Stays -1 until RegisterToDocument_INTERNAL runs; DocId and RowId assert while it is
		/// negative.
		/// </summary>
		long docId = -1;
		long rowId = Int64.MinValue;

		#region IRow member
		public DailyStorageRow():base() {
		}
			
    	public DailyStorageRow(EpochDate<EpochDateBorder.BorderGuild> date, int cardDonationCount) : base() {
    	    this.date = date;
    	    this.cardDonationCount = cardDonationCount;
    	}

    	/// <summary>
    	/// 이 행의 문서 아이디입니다. 아직 테이블에 들어가지 않아서 문서 아이디를 모를 때는, DocId에 접근하면 Assertion Failed가 납니다.
    	/// </summary>
    	public long DocId
    	{
    	    get {
    	        Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
    	        return docId;
    	    }
    	}

    	/// <summary>
    	/// 이 행의 테이블 내 id입니다. 아직 테이블에 Add되지 않았다면, RowId에 접근하면 Assertion Failed가 납니다.
    	/// </summary>
    	public long RowId
    	{
    	    get {
    	        Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
    	        return rowId;
    	    }
    	}

    	public string Key_INTERNAL
    	{
    	    get {
    	        // Always String.Empty, the only key BuildFrom_INTERNAL accepts.
    	        return String.Empty;
    	    }
    	}

    	void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
    	{
			// Kept for later MarkAsChanged and Delete calls; the cast fails for an accessor of
			// another row type.
			this.accessor = (ITableAccessorForRow<DailyStorageRow>)accessor;
    	}

    	public void MarkAsChanged(string changeReason)
    	{
    		if (accessor == null)
    			throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            accessor.MarkAsChanged(this, changeReason);
    	}

        public void Delete(string deleteReason)
    	{
    		// Throws InvalidOperationException on a row with no accessor, for example one from
    		// CreateDummyFromLog.
    		if (accessor == null)
    			throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            accessor.Delete(this, deleteReason);
    	}
    	#endregion


		#region IDocumentRow member

    	void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
    	{
			// Requires docId greater than zero.
			Assert.IsTrue(docId > 0, null);
    	    this.docId = docId;
    	    this.rowId = rowId;
    	}
		#endregion

		#region IRow member
    	void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
    	{
			// A null reader leaves date and cardDonationCount as they were.
			if (reader != null)
			{
    	        // Read as a raw int and turned into the date by FromRawValue; export writes
    	        // date.RawValue back into slot 0.
    	        this.date = EpochDate<EpochDateBorder.BorderGuild>.FromRawValue(reader.GetStructOrThrow<int>(0));
    	        this.cardDonationCount = reader.GetStructOrThrow<int>(1);
			}
		}
			
    	// docId, rowId, key, FieldListReader는 모두 null일 수 없다.
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
    	    Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
    	    ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
    	    // null이 오면 안된다.
    	    BuildFieldFrom_INTERNAL(key, reader);
		}
		#endregion

		#region IRow member
    	// Key, Ver, TableId는 제외
    	object[] IRow.ExportFieldList_INTERNAL()
    	{
    	    object[] wire = new object[2];
    	    wire[0] = this.date.RawValue;
    	    wire[1] = this.cardDonationCount;
    	    return wire;
    	}
		#endregion
			
		//! 이 메서드는 Log Export 같이 상당히 제한적인 환경에서만 사용되어야 합니다. 
		public static DailyStorageRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			DailyStorageRow row = new DailyStorageRow();
			// Fills rowId and the fields only; docId stays -1 and no accessor is set.
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		#region application code
		public static DBFieldInfo GetFieldInfo(int index)
		{
		    switch (index)
		    {
			case 0: return new DBFieldInfo("date", typeof(EpochDate<EpochDateBorder.BorderGuild>));
			// Any index other than 0 or 1 throws ArgumentException.
			case 1: return new DBFieldInfo("cardDonationCount", typeof(int));
		    default: throw new ArgumentException();
		    }
		}
		#endregion
    }
}
