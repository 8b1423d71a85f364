using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
	/// <summary>
	/// Row of a singular table: every instance reports the same empty key, and BuildFrom_INTERNAL
	/// asserts that key on load, so the key never tells two rows apart.
	/// </summary>
	public class ChallengeRow : IDocumentSingularRow
	{
		public string rankingName;
		public int deckIndex;
		public System.Int64 opponentUserId;
		public string opponentUserName;

		public ChallengeRow()
		{
		}
		
		public ChallengeRow(string rankingName, int deckIndex, System.Int64 opponentUserId, string opponentUserName)
		{
			this.rankingName = rankingName;
			this.deckIndex = deckIndex;
			this.opponentUserId = opponentUserId;
			this.opponentUserName = opponentUserName;
		}

		private ITableAccessorForRow<ChallengeRow> accessor;
		private long docId = -1;
		/// <summary>
		/// docId -1 and rowId long.MinValue mark a row not yet attached to a document;
		/// RegisterToDocument_INTERNAL replaces both together.
		/// </summary>
		private long rowId = long.MinValue;
		
		/// <summary>
		/// 이 행이 저장되는 문서(document)의 ID
		/// 이 행이 문서에 연결된 이후에만 사용 가능
		/// </summary>
		public long DocId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
				return docId;
			}
		}
		
		/// <summary>
		/// 이 행에 부여된 고유 ID
		/// 이 행이 문서에 연결된 이후에만 사용 가능
		/// </summary>
		public long RowId
		{
			get
			{
				// This checks docId, not rowId. A row from CreateDummyFromLog has rowId set but
				// docId still -1, so this getter asserts on it too.
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
				return rowId;
			}
		}

		/// <summary>
		/// 이 행의 Primary Key이며, 테이블 내에서 행의 식별자로 사용됨 
		/// </summary>
		public string Key_INTERNAL => System.String.Empty;

		/// <summary>
		/// \~korean
		/// 이 객체에 대한 변경 작업(MarkAsChanged/Delete)을 수행하기 위해, 개발자가 직접 호출하는 메서드가 아니며, 이 객체가 문서로부터 로드된 이후 문서가 저장되기 전에, 문서로부터 호출됨
		/// </summary>		
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			// The cast throws InvalidCastException if the document passes an accessor typed for
			// another row class.
			this.accessor = (ITableAccessorForRow<ChallengeRow>)accessor;
		}
		
		/// <summary>
		/// \~korean
		/// 이 객체의 변경 사항을 문서에 반영하기 위해서 호출됨
		/// 호출할 경우, 이 객체를 수정한 내역이 REDO 로그에 기록됨
		/// </summary>
		public void MarkAsChanged(string changeReason)
		{
			// accessor stays null until the document registers one, and is never set on rows made
			// by CreateDummyFromLog.
			if (accessor == null)
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			
			accessor.MarkAsChanged(this, changeReason);
		}

		/// <summary>
		/// \~korean
		/// 이 객체를 문서에서 제거하기 위해서 호출됨
		/// 호출할 경우, 객체가 제거됨을 나타내는 마커가 REDO 로그에 기록됨
		/// 행(row)를 삭제하면 해당 Row 객체는 더이상 사용할 수 없게 됩니다. Get() 메서드 등을 통해 새로 가져와야 합니다.
		/// </summary>
		public void Delete(string deleteReason)
		{
			if (accessor == null)
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			accessor.Delete(this, deleteReason);
		}

		/// <summary>
		/// \~korean
		/// 이 객체를 Document에 연결하기 위해, 호출하는 메서드가 아니며, Document가 Row를 추가할 때 Document로부터 호출됨
		/// </summary>		
		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			// Document ids must be positive; -1 stays reserved as the unattached marker that the
			// getters test for.
			Assert.IsTrue(docId > 0);
			
			this.docId = docId;
			this.rowId = rowId;
		}
		
		/// <summary>
		/// Reader indices 0..3 must match the slots in ExportFieldList_INTERNAL and the cases in
		/// GetFieldInfo. With a null reader every field keeps its default, so both strings stay
		/// null.
		/// </summary>
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				{
					rankingName = reader.GetClassOrThrow<System.String>(0);
				}
				
				{
					deckIndex = reader.GetStructOrThrow<System.Int32>(1);
				}
				
				{
					opponentUserId = reader.GetStructOrThrow<System.Int64>(2);
				}
				
				{
					opponentUserName = reader.GetClassOrThrow<System.String>(3);
				}
			}
		}

		/// <summary>
		/// \~korean
		/// 로그로부터 객체의 정보를 채울 때 호출됨
		/// </summary>
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			Assert.IsTrue(key == string.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			// The key is not kept, since it is always empty for this table; only the four fields
			// are read.
			BuildFieldFrom_INTERNAL(key, reader);
		}

		/// <summary>
		/// \~korean
		/// Field 정보를 list로 내보내기  
		/// </summary>
		System.Object[] IRow.ExportFieldList_INTERNAL()
		{
			// The length 4 must equal the number of indices GetFieldInfo accepts.
			System.Object[] lst = new System.Object[4];
			{
				// Only the string fields are checked; the int and long fields cannot be null.
				Assert.IsNotNull(rankingName, "rankingName: null이어서는 안 되는 타입입니다.");
				lst[0] = rankingName;
			}
			{
				lst[1] = deckIndex;
			}
			{
				lst[2] = opponentUserId;
			}
			{
				Assert.IsNotNull(opponentUserName, "opponentUserName: null이어서는 안 되는 타입입니다.");
				lst[3] = opponentUserName;
			}
			return lst;
		}

		/// <summary>
		/// Builds a read-only copy from a log entry. docId stays -1 and accessor stays null, so
		/// MarkAsChanged and Delete throw and both id getters assert.
		/// </summary>
		public static ChallengeRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var dummyRow = new ChallengeRow();
			dummyRow.rowId = rowId;
			dummyRow.BuildFieldFrom_INTERNAL(key, reader);
			
			return dummyRow;
		}		
		
		/// <summary>
		/// Any index outside 0..3 throws ArgumentException.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("rankingName", typeof(System.String));
				case 1: return new DBFieldInfo("deckIndex", typeof(System.Int32));
				case 2: return new DBFieldInfo("opponentUserId", typeof(System.Int64));
				case 3: return new DBFieldInfo("opponentUserName", typeof(System.String));
				default: throw new System.ArgumentException();
			}
		}
	}

    /// <summary>
    /// Keyed by rankingName, one row per ranking. The key travels separately from the 13 exported
    /// fields and is restored from it on load.
    /// </summary>
    public class ChallengeSeasonRecordRow : IDocumentRow<System.String>
	{
		public int count;
		public int win;
		public int lose;
		public int concede;
		/// <summary>
		/// Starts as an empty list rather than null, so a new row passes the non-null assert on
		/// export.
		/// </summary>
		public EvtaRel.ListField<System.Int64> recentMatchUserIds = EvtaRel.ListField<System.Int64>.FromRawValue("[]");
		public string tier;
		public int tierScore;
		public bool rewarded;
		public int? finalRank;
		public Timestamp lastDate;
		public int winningStreak;
		public int highestWinningStreak;
		public string promoteRewardTier;
		
		/// <summary>
		/// This is the row key; it is never written into the field list.
		/// </summary>
		public string rankingName;

		public ChallengeSeasonRecordRow()
		{
		}
		
		public ChallengeSeasonRecordRow(string rankingName, int count, int win, int lose, int concede, EvtaRel.ListField<System.Int64> recentMatchUserIds, string tier, int tierScore, bool rewarded, int? finalRank, Timestamp lastDate, int winningStreak, int highestWinningStreak, string promoteRewardTier)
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

		private ITableAccessorForRow<ChallengeSeasonRecordRow> accessor;
		private long docId = -1;
		private long rowId = long.MinValue;
		
		/// <summary>
		/// 이 행이 저장되는 문서(document)의 ID
		/// 이 행이 문서에 연결된 이후에만 사용 가능
		/// </summary>
		public long DocId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다.");
				return docId;
			}
		}
		
		/// <summary>
		/// 이 행에 부여된 고유 ID
		/// 이 행이 문서에 연결된 이후에만 사용 가능
		/// </summary>
		public long RowId
		{
			get
			{
				Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다.");
				return rowId;
			}
		}

		/// <summary>
		/// 이 행의 Primary Key이며, 테이블 내에서 행의 식별자로 사용됨 
		/// </summary>
		public System.String Key_INTERNAL => rankingName;

		/// <summary>
		/// \~korean
		/// 이 객체에 대한 변경 작업(MarkAsChanged/Delete)을 수행하기 위해, 개발자가 직접 호출하는 메서드가 아니며, 이 객체가 문서로부터 로드된 이후 문서가 저장되기 전에, 문서로부터 호출됨
		/// </summary>		
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<ChallengeSeasonRecordRow>)accessor;
		}
		
		/// <summary>
		/// \~korean
		/// 이 객체의 변경 사항을 문서에 반영하기 위해서 호출됨
		/// 호출할 경우, 이 객체를 수정한 내역이 REDO 로그에 기록됨
		/// </summary>
		public void MarkAsChanged(string changeReason)
		{
			if (accessor == null)
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			
			accessor.MarkAsChanged(this, changeReason);
		}

		/// <summary>
		/// \~korean
		/// 이 객체를 문서에서 제거하기 위해서 호출됨
		/// 호출할 경우, 객체가 제거됨을 나타내는 마커가 REDO 로그에 기록됨
		/// 행(row)를 삭제하면 해당 Row 객체는 더이상 사용할 수 없게 됩니다. Get() 메서드 등을 통해 새로 가져와야 합니다.
		/// </summary>
		public void Delete(string deleteReason)
		{
			if (accessor == null)
				throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");

			accessor.Delete(this, deleteReason);
		}

		/// <summary>
		/// \~korean
		/// 이 객체를 Document에 연결하기 위해, 호출하는 메서드가 아니며, Document가 Row를 추가할 때 Document로부터 호출됨
		/// </summary>		
		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			Assert.IsTrue(docId > 0);
			
			this.docId = docId;
			this.rowId = rowId;
		}
		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			// The key is applied before the null-reader check, so even a row built without a
			// reader gets its rankingName.
			rankingName = key;

			if (reader != null)
			{
				{
					count = reader.GetStructOrThrow<System.Int32>(0);
				}
				
				{
					win = reader.GetStructOrThrow<System.Int32>(1);
				}
				
				{
					lose = reader.GetStructOrThrow<System.Int32>(2);
				}
				
				{
					concede = reader.GetStructOrThrow<System.Int32>(3);
				}
				
				{
					// A missing value at index 4 becomes "[]", the same default GetFieldInfo
					// declares, so the list is never null after load.
					recentMatchUserIds = EvtaRel.ListField<System.Int64>.FromRawValue(reader.GetClassOrDefault<System.String>(4, "[]"));
				}
				
				{
					tier = reader.GetClassOrThrow<System.String>(5);
				}
				
				{
					// Falls back to 0, matching the default given for index 6 in GetFieldInfo.
					tierScore = reader.GetStructOrDefault<System.Int32>(6, 0);
				}
				
				{
					rewarded = reader.GetStructOrThrow<System.Boolean>(7);
				}
				
				{
					// Read as nullable with no default; a stored null stays null.
					finalRank = reader.GetNullableStruct<System.Int32>(8);
				}
				
				{
					// Stored as a raw Int64 and required, with no fallback; Timestamp is rebuilt
					// from that raw value.
					lastDate = Timestamp.FromRawValue(reader.GetStructOrThrow<System.Int64>(9));
				}
				
				{
					// Both streak counters fall back to 0, matching indices 10 and 11 in
					// GetFieldInfo.
					winningStreak = reader.GetStructOrDefault<System.Int32>(10, 0);
				}
				
				{
					highestWinningStreak = reader.GetStructOrDefault<System.Int32>(11, 0);
				}				
				{
					// May be null; export writes it without an assert.
					promoteRewardTier = reader.GetNullableClass<System.String>(12);
				}
			}
		}

		/// <summary>
		/// \~korean
		/// 로그로부터 객체의 정보를 채울 때 호출됨
		/// </summary>
		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}

		/// <summary>
		/// \~korean
		/// Field 정보를 list로 내보내기  
		/// </summary>
		System.Object[] IRow.ExportFieldList_INTERNAL()
		{
			// 13 slots for indices 0..12; rankingName is excluded because it is the key.
			System.Object[] lst = new System.Object[13];
			{
				lst[0] = count;
			}
			{
				lst[1] = win;
			}
			{
				lst[2] = lose;
			}
			{
				lst[3] = concede;
			}
			{
				Assert.IsNotNull(recentMatchUserIds, "recentMatchUserIds: null이어서는 안 되는 타입입니다.");
				// Stored in its raw string form; BuildFieldFrom_INTERNAL parses it back with
				// FromRawValue.
				lst[4] = recentMatchUserIds.RawValue;
			}
			{
				Assert.IsNotNull(tier, "tier: null이어서는 안 되는 타입입니다.");
				lst[5] = tier;
			}
			{
				lst[6] = tierScore;
			}
			{
				lst[7] = rewarded;
			}
			{
				// A null finalRank is exported as null.
				lst[8] = finalRank;
			}
			{
				// Stored as the raw Int64 that BuildFieldFrom_INTERNAL reads back at index 9.
				lst[9] = lastDate.RawValue;
			}
			{
				lst[10] = winningStreak;
			}
			{
				lst[11] = highestWinningStreak;
			}			
			{
				lst[12] = promoteRewardTier;
			}
			return lst;
		}

		public static ChallengeSeasonRecordRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var dummyRow = new ChallengeSeasonRecordRow();
			dummyRow.rowId = rowId;
			dummyRow.BuildFieldFrom_INTERNAL(key, reader);
			
			return dummyRow;
		}		
		
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("count", typeof(System.Int32));
				case 1: return new DBFieldInfo("win", typeof(System.Int32));
				case 2: return new DBFieldInfo("lose", typeof(System.Int32));
				case 3: return new DBFieldInfo("concede", typeof(System.Int32));
				// The third argument is the default that must agree with the fallback used when
				// reading the field.
				case 4: return new DBFieldInfo("recentMatchUserIds", typeof(EvtaRel.ListField<System.Int64>), EvtaRel.ListField<System.Int64>.FromRawValue("[]"));
				case 5: return new DBFieldInfo("tier", typeof(System.String));
				case 6: return new DBFieldInfo("tierScore", typeof(System.Int32), 0);
				case 7: return new DBFieldInfo("rewarded", typeof(System.Boolean));
				case 8: return new DBFieldInfo("finalRank", typeof(System.Int32?));
				case 9: return new DBFieldInfo("lastDate", typeof(Timestamp));
				case 10: return new DBFieldInfo("winningStreak", typeof(System.Int32), 0);
				case 11: return new DBFieldInfo("highestWinningStreak", typeof(System.Int32), 0);
				case 12: return new DBFieldInfo("promoteRewardTier", typeof(string));
				default: throw new System.ArgumentException();
			}
		}
	}
}
