/*
 * A document row keyed by stageId that holds three star flags and moves them to and from storage
 * as a positional field list. The table layer registers it with a document, which sets docId and
 * rowId, and with a table accessor, which MarkAsChanged and Delete need. BuildFrom and
 * ExportFieldList use the field order that GetFieldInfo names: star1 at 0, star2 at 1, star3 at 2.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class StoryHistoryRow : IDocumentRow<string>
	{
		public bool star1;
		public bool star2;
		public bool star3;
		public string stageId;


#region ResultSetReader
		
		public StoryHistoryRow() {}
		public StoryHistoryRow(string stageId, bool star1, bool star2, bool star3)
		{
			this.stageId = stageId;
			this.star1 = star1;
			this.star2 = star2;
			this.star3 = star3;
		}
#endregion

		/// <summary>
		/// -1 marks a row not yet added to a document; the DocId and RowId getters assert while it
		/// stays negative.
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
			get { return this.stageId; }
		}
		

		// atomic하게 추가된 TableAccessor에 대한 Delegator 지정
		// RegisterToTransaction 실행 전까지는 TableAccessor가 null 임으로 Row 조작 불가능 하다.
		private ITableAccessorForRow<StoryHistoryRow> accessor;
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<StoryHistoryRow>) accessor;
		}

		// 정의된 Column을 TA를 통해서 갱신하는 방법을 전달
		public void MarkAsChanged(string changeReason) 
		{
			// Throws until a table accessor has been registered, so a row built with a constructor
			// cannot record changes.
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
			this.stageId = key;
			// A null reader sets only the key and leaves the star flags unchanged, which is false
			// on a fresh row.
			if (reader != null)
			{
				this.star1 = reader.GetStructOrThrow<bool>(0);
				this.star2 = reader.GetStructOrThrow<bool>(1);
				this.star3 = reader.GetStructOrThrow<bool>(2);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			((IRow) this).RegisterToDocument_INTERNAL(docId, rowId);
			// Document registration runs before the fields are filled.
			this.BuildFieldFrom_INTERNAL(key, reader);
		}
		
		object[] IRow.ExportFieldList_INTERNAL()
		{
			// The stageId key is not exported; it comes back separately as the key argument of
			// BuildFrom.
			var result = new object[3];
			result[0] = this.star1;
			result[1] = this.star2;
			result[2] = this.star3;
			return result;
		}

		/// <summary>
		/// Builds a detached row for log reading. rowId is set but docId stays -1, so DocId and
		/// RowId assert, and with no accessor, MarkAsChanged and Delete throw.
		/// </summary>
		public static StoryHistoryRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var result = new StoryHistoryRow();
			result.rowId = rowId;
			result.BuildFieldFrom_INTERNAL(key, reader);
			return result;
		}
		
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			case 0: return new DBFieldInfo("star1", typeof(bool));
			case 1: return new DBFieldInfo("star2", typeof(bool));
			case 2: return new DBFieldInfo("star3", typeof(bool));
			}
			// Any index outside 0 to 2 throws ArgumentException.
			throw new System.ArgumentException();
		}
	}


}
