/*
 * Holds one arena season record keyed by ranking name, with match counts, tier data, reward state,
 * a timestamp and streak counters, and maps it to and from a 13-slot field list. The key is
 * carried apart from the fields. BuildFieldFrom_INTERNAL copies the incoming key into rankingName,
 * Key_INTERNAL returns it, and ExportFieldList_INTERNAL leaves it out, so slot 0 is count. Four
 * slots fall back to defaults on read, and GetFieldInfo declares the same defaults; two slots may
 * be null. As with the keyless rows, the ids come from BuildFrom_INTERNAL, and MarkAsChanged and
 * Delete need an accessor registered first.
 */
using System;
using DrasaBex;
using EvtaRel;



namespace ClientMV.Protocol
{
    public class ArenaSeasonRecordRow : IDocumentRow<string>
    {
        public int count;
        public int win;
        public int lose;
        public int concede;
        /// <summary>
        /// Starts as "[]", the same default the reader uses for slot 4 and GetFieldInfo declares,
        /// so a new row and a row read without that slot agree.
        /// </summary>
        public string recentMatchUserIds = "[]";
        public string tier;
        public int tierScore;
        public bool rewarded;
        /// <summary>
        /// Nullable, and exported as it is, so a null here becomes a null in slot 8.
        /// </summary>
        public int? finalRank;
        public Timestamp lastDate;
        public int winningStreak;
        public int highestWinningStreak;
        public string promoteRewardTier;
        /// <summary>
        /// Doubles as the row key and is not one of the exported fields.
        /// </summary>
        public string rankingName;

		ITableAccessorForRow<ArenaSeasonRecordRow> accessor;
		long docId = -1;
		long rowId = Int64.MinValue;

		#region IRow member
		public ArenaSeasonRecordRow():base() {
		}
			
    	/// <summary>
    	/// rankingName comes first because it is the key; the other parameters follow slots 0 to
    	/// 12.
    	/// </summary>
    	public ArenaSeasonRecordRow(string rankingName, int count, int win, int lose, int concede, string recentMatchUserIds, string tier, int tierScore, bool rewarded, int? finalRank, Timestamp lastDate, int winningStreak, int highestWinningStreak, string promoteRewardTier) : base() {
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
    	        // Returns rankingName, so on a row from the parameterless constructor the key
    	        // stays null until BuildFieldFrom_INTERNAL sets it.
    	        return rankingName;
    	    }
    	}

    	void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
    	{
			this.accessor = (ITableAccessorForRow<ArenaSeasonRecordRow>)accessor;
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
    	    // Taken before the null check, so a null reader still sets the key. Example:
    	    // CreateDummyFromLog(5, "x", null) gives rankingName "x", with every other field at
    	    // its initial value.
    	    this.rankingName = key;
			if (reader != null)
			{
    	        this.count = reader.GetStructOrThrow<int>(0);
    	        this.win = reader.GetStructOrThrow<int>(1);
    	        this.lose = reader.GetStructOrThrow<int>(2);
    	        this.concede = reader.GetStructOrThrow<int>(3);
    	        // Slots 4, 6, 10 and 11 fall back to "[]", 0, 0 and 0. Slots 8 and 12 may be null.
    	        // The remaining slots use the throwing getters.
    	        this.recentMatchUserIds = reader.GetClassOrDefault<string>(4, "[]");
    	        this.tier = reader.GetClassOrThrow<string>(5);
    	        this.tierScore = reader.GetStructOrDefault<int>(6, 0);
    	        this.rewarded = reader.GetStructOrThrow<bool>(7);
    	        this.finalRank = reader.GetNullableStruct<int>(8);
    	        // Slot 9 is a raw long rebuilt by Timestamp.FromRawValue, the reverse of RawValue
    	        // on export.
    	        this.lastDate = Timestamp.FromRawValue(reader.GetStructOrThrow<long>(9));
    	        this.winningStreak = reader.GetStructOrDefault<int>(10, 0);
    	        this.highestWinningStreak = reader.GetStructOrDefault<int>(11, 0);
    	        this.promoteRewardTier = reader.GetNullableClass<string>(12);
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
    	    object[] wire = new object[13];
    	    wire[0] = this.count;
    	    wire[1] = this.win;
    	    wire[2] = this.lose;
    	    wire[3] = this.concede;
    	    // Only recentMatchUserIds and tier are asserted; finalRank and promoteRewardTier may
    	    // be exported as null.
    	    Assert.IsNotNull(recentMatchUserIds, "recentMatchUserIds: null이어서는 안 되는 타입입니다.");
    	    wire[4] = this.recentMatchUserIds;
    	    Assert.IsNotNull(tier, "tier: null이어서는 안 되는 타입입니다.");
    	    wire[5] = this.tier;
    	    wire[6] = this.tierScore;
    	    wire[7] = this.rewarded;
    	    wire[8] = this.finalRank;
    	    wire[9] = this.lastDate.RawValue;
    	    wire[10] = this.winningStreak;
    	    wire[11] = this.highestWinningStreak;
    	    wire[12] = this.promoteRewardTier;
    	    return wire;
    	}
		#endregion
			
		//! 이 메서드는 Log Export 같이 상당히 제한적인 환경에서만 사용되어야 합니다. 
		public static ArenaSeasonRecordRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			ArenaSeasonRecordRow row = new ArenaSeasonRecordRow();
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		#region application code
		public static DBFieldInfo GetFieldInfo(int index)
		{
		    switch (index)
		    {
			case 0: return new DBFieldInfo("count", typeof(int));
			case 1: return new DBFieldInfo("win", typeof(int));
			case 2: return new DBFieldInfo("lose", typeof(int));
			case 3: return new DBFieldInfo("concede", typeof(int));
			case 4: return new DBFieldInfo("recentMatchUserIds", typeof(string), "[]");
			case 5: return new DBFieldInfo("tier", typeof(string));
			// The third argument is the field default and matches the fallback given to
			// GetStructOrDefault for this slot.
			case 6: return new DBFieldInfo("tierScore", typeof(int), 0);
			case 7: return new DBFieldInfo("rewarded", typeof(bool));
			case 8: return new DBFieldInfo("finalRank", typeof(int?));
			case 9: return new DBFieldInfo("lastDate", typeof(Timestamp));
			case 10: return new DBFieldInfo("winningStreak", typeof(int), 0);
			case 11: return new DBFieldInfo("highestWinningStreak", typeof(int), 0);
			case 12: return new DBFieldInfo("promoteRewardTier", typeof(string));
		    default: throw new ArgumentException();
		    }
		}
		#endregion
    }
}
