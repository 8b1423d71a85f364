/*
 * Holds one daily subscription keyed by subscriptionKey, with start and end dates, a parcel input
 * string, an optional last-sent date and a sent count. It maps these to and from a five-slot field
 * list. Dates travel as raw ints: on read, FromRawValue turns them into EpochDate values typed by
 * BorderDailySubscription, and on export RawValue turns them back. The key comes from the caller
 * and is returned by Key_INTERNAL, but it is never placed in the field list. The ids and the
 * accessor must be registered before the id getters, MarkAsChanged or Delete can be used.
 */
using System;
using DrasaBex;
using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;



namespace ClientMV.Protocol
{
    public class DailySubscriptionRow : IDocumentRow<string>
    {
        public EpochDate<EpochDateBorder.BorderDailySubscription> startDate;
        public EpochDate<EpochDateBorder.BorderDailySubscription> endDate;
        public string parcelInput;
        /// <summary>
        /// Null means slot 3 holds no date; a null round-trips as a null int.
        /// </summary>
        public EpochDate<EpochDateBorder.BorderDailySubscription>? lastSentDate;
        public int sentCount;
        public string subscriptionKey;

		ITableAccessorForRow<DailySubscriptionRow> accessor;
		long docId = -1;
		long rowId = Int64.MinValue;

		#region IRow member
		public DailySubscriptionRow():base() {
		}
			
    	/// <summary>
    	/// The key comes first, then the fields in slot order 0 to 4.
    	/// </summary>
    	public DailySubscriptionRow(string subscriptionKey, EpochDate<EpochDateBorder.BorderDailySubscription> startDate, EpochDate<EpochDateBorder.BorderDailySubscription> endDate, string parcelInput, EpochDate<EpochDateBorder.BorderDailySubscription>? lastSentDate, int sentCount) : base() {
    	    this.subscriptionKey = subscriptionKey;
    	    this.startDate = startDate;
    	    this.endDate = endDate;
    	    this.parcelInput = parcelInput;
    	    this.lastSentDate = lastSentDate;
    	    this.sentCount = sentCount;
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
    	        // Returns whatever the constructor or BuildFieldFrom_INTERNAL stored; on a row
    	        // from the parameterless constructor it is null.
    	        return subscriptionKey;
    	    }
    	}

    	void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
    	{
			this.accessor = (ITableAccessorForRow<DailySubscriptionRow>)accessor;
    	}

    	public void MarkAsChanged(string changeReason)
    	{
    		if (accessor == null)
    			throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            // Passes this row and the reason to the accessor, which must already be registered.
            accessor.MarkAsChanged(this, changeReason);
    	}

        public void Delete(string deleteReason)
    	{
    		if (accessor == null)
    			throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
            accessor.Delete(this, deleteReason);
    	}
    	#endregion


		#region IDocumentRow member

    	void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
    	{
			// Requires a positive docId.
			Assert.IsTrue(docId > 0, null);
    	    this.docId = docId;
    	    this.rowId = rowId;
    	}
		#endregion

		#region IRow member
    	void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
    	{
    	    // Set before the reader check, so even a null reader gives the row its key.
    	    this.subscriptionKey = key;
			if (reader != null)
			{
    	        this.startDate = EpochDate<EpochDateBorder.BorderDailySubscription>.FromRawValue(reader.GetStructOrThrow<int>(0));
    	        this.endDate = EpochDate<EpochDateBorder.BorderDailySubscription>.FromRawValue(reader.GetStructOrThrow<int>(1));
    	        // Read with the throwing getter, which matches the not-null assert on export.
    	        this.parcelInput = reader.GetClassOrThrow<string>(2);
    	        // Slot 3 is read as an int?. When it has a value, FromRawValue builds the date;
    	        // otherwise lastSentDate becomes null. Example: a null slot yields lastSentDate ==
    	        // null, and export writes null back to slot 3.
    	        int? temp__lastSentDate = reader.GetNullableStruct<int>(3);
    	        this.lastSentDate = (temp__lastSentDate.HasValue ? EpochDate<EpochDateBorder.BorderDailySubscription>.FromRawValue(temp__lastSentDate.Value) : (EpochDate<EpochDateBorder.BorderDailySubscription>?)null);
    	        this.sentCount = reader.GetStructOrThrow<int>(4);
			}
		}
			
    	// docId, rowId, key, FieldListReader는 모두 null일 수 없다.
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
    	    ((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
    	    // null이 오면 안된다.
    	    BuildFieldFrom_INTERNAL(key, reader);
		}
		#endregion

		#region IRow member
    	// Key, Ver, TableId는 제외
    	object[] IRow.ExportFieldList_INTERNAL()
    	{
    	    object[] wire = new object[5];
    	    wire[0] = this.startDate.RawValue;
    	    wire[1] = this.endDate.RawValue;
    	    Assert.IsNotNull(parcelInput, "parcelInput: null이어서는 안 되는 타입입니다.");
    	    wire[2] = this.parcelInput;
    	    // The conditional turns an empty lastSentDate into (int?)null instead of reading
    	    // Value.
    	    wire[3] = this.lastSentDate.HasValue ? this.lastSentDate.Value.RawValue : (int?)null;
    	    wire[4] = this.sentCount;
    	    return wire;
    	}
		#endregion
			
		//! 이 메서드는 Log Export 같이 상당히 제한적인 환경에서만 사용되어야 합니다. 
		public static DailySubscriptionRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			DailySubscriptionRow row = new DailySubscriptionRow();
			row.rowId = rowId;
			// Produces a detached row: docId stays -1 and there is no accessor.
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		#region application code
		public static DBFieldInfo GetFieldInfo(int index)
		{
		    switch (index)
		    {
			case 0: return new DBFieldInfo("startDate", typeof(EpochDate<EpochDateBorder.BorderDailySubscription>));
			case 1: return new DBFieldInfo("endDate", typeof(EpochDate<EpochDateBorder.BorderDailySubscription>));
			case 2: return new DBFieldInfo("parcelInput", typeof(string));
			case 3: return new DBFieldInfo("lastSentDate", typeof(EpochDate<EpochDateBorder.BorderDailySubscription>?));
			// An index outside 0 to 4 throws ArgumentException.
			case 4: return new DBFieldInfo("sentCount", typeof(int));
		    default: throw new ArgumentException();
		    }
		}
		#endregion
    }
}
