/*
 * A document row keyed by stageType that records story progress and converts it to and from a
 * six-entry positional field list. It holds the current, last and highest finished stage, a stage
 * uid, a last-update time and a lifetime maximum. It must be registered with a document before
 * DocId or RowId are read, and with a table accessor before MarkAsChanged or Delete. Every column
 * may be null, and the timestamp is stored as its raw long value.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class StoryRow : IDocumentRow<string>
	{
		public string nowPlaying;
		public string lastPlayed;
		public string maxFinished;
		public long? stageUid;
		public Timestamp? lastUpdateTime;
		public string lifetimeMaxFinished;
		public string stageType;


#region ResultSetReader
		
		public StoryRow() {}
		public StoryRow(string stageType, string nowPlaying, string lastPlayed, string maxFinished, long? stageUid, Timestamp? lastUpdateTime, string lifetimeMaxFinished)
		{
			this.stageType = stageType;
			this.nowPlaying = nowPlaying;
			this.lastPlayed = lastPlayed;
			this.maxFinished = maxFinished;
			this.stageUid = stageUid;
			this.lastUpdateTime = lastUpdateTime;
			this.lifetimeMaxFinished = lifetimeMaxFinished;
		}
#endregion

		/// <summary>
		/// -1 marks a row not yet added to a document, so the DocId and RowId getters assert.
		/// </summary>
		private long docId = -1;
		private long rowId = long.MinValue;
	
		public long DocId
		{
			get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; }
		}
		public long RowId 
		{ 	
			get { Assert.IsTrue(docId >= 0, "아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } 
		}
		// Row 자료구조에서 Unique 단위 KeyString을 반환한다. Document의 Add/Remove(Lookup)의 기준
		public string Key_INTERNAL
		{
			get { return this.stageType; }
		}
		

		// atomic하게 추가된 TableAccessor에 대한 Delegator 지정
		// RegisterToTransaction 실행 전까지는 TableAccessor가 null 임으로 Row 조작 불가능 하다.
		private ITableAccessorForRow<StoryRow> accessor;
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<StoryRow>) accessor;
		}

		// 정의된 Column을 TA를 통해서 갱신하는 방법을 전달
		public void MarkAsChanged(string changeReason) 
		{
			// Throws until a table accessor is registered; a row built with a constructor cannot
			// record changes.
			if (accessor == null) throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			accessor.MarkAsChanged(this, changeReason);
		}
		
		public void Delete(string deleteReason)
		{
			// 삭제의 경우에도 어떤 트랜잭션에서 수행되는지는 알아야하므로 체크로직 공유
			if (accessor == null) throw new System.InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
			accessor.Delete(this, deleteReason);
		}

		void IRow.RegisterToDocument_INTERNAL(long docId, long rowId)
		{
			// Registration asserts a strictly positive docId.
			Assert.IsTrue(docId > 0);
			this.docId = docId;
			this.rowId = rowId;
		}
		

		
		private void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			this.stageType = key;
			// A null reader sets only the key; every column keeps its current value, which is null
			// on a fresh row.
			if (reader != null)
			{
				this.nowPlaying = reader.GetNullableClass<string>(0);
				this.lastPlayed = reader.GetNullableClass<string>(1);
				this.maxFinished = reader.GetNullableClass<string>(2);
				this.stageUid = reader.GetNullableStruct<long>(3);
				// Column 4 holds a nullable long. A value becomes a Timestamp through
				// FromRawValue, and null stays null.
				this.lastUpdateTime = (reader.GetNullableStruct<long>(4) is long _ltick ? Timestamp.FromRawValue(_ltick) : (Timestamp?)null);
				this.lifetimeMaxFinished = reader.GetNullableClass<string>(5);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
			this.BuildFieldFrom_INTERNAL(key, reader);
		}
		
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// Six entries are exported; the stageType key is not among them and returns as
			// BuildFrom's key argument.
			var result = new object[6];
			result[0] = this.nowPlaying;
			result[1] = this.lastPlayed;
			result[2] = this.maxFinished;
			result[3] = this.stageUid;
			// Writes the raw long, or a null long? when there is no time, matching the read in
			// BuildFieldFrom_INTERNAL.
			result[4] = this.lastUpdateTime.HasValue ? this.lastUpdateTime.Value.RawValue : new long?();
			result[5] = this.lifetimeMaxFinished;
			return result;
		}

		/// <summary>
		/// Builds a detached row for log reading. rowId is set but docId stays -1, and with no
		/// accessor, MarkAsChanged and Delete throw.
		/// </summary>
		public static StoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var result = new StoryRow();
			result.rowId = rowId;
			result.BuildFieldFrom_INTERNAL(key, reader);
			return result;
		}
		
		/// <summary>
		/// Indices here must match BuildFieldFrom_INTERNAL and ExportFieldList_INTERNAL. Adding a
		/// column means changing all three in the same order.
		/// </summary>
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0: return new DBFieldInfo("nowPlaying", typeof(string));
			case 1: return new DBFieldInfo("lastPlayed", typeof(string));
			case 2: return new DBFieldInfo("maxFinished", typeof(string));
			case 3: return new DBFieldInfo("stageUid", typeof(long?));
			case 4: return new DBFieldInfo("lastUpdateTime", typeof(Timestamp?));
			case 5: return new DBFieldInfo("lifetimeMaxFinished", typeof(string));
			}
			// Indices outside 0 to 5 throw ArgumentException.
			throw new System.ArgumentException();
		}
	}


}
