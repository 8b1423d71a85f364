/*
 * Keeps a level, its experience and an optional required-experience value as the single row of a
 * singular table keyed by String.Empty. The fields map to reader and export positions 0 to 2.
 * GetFieldInfo records the defaults that a missing value takes.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class LevelAndExpRow : IDocumentSingularRow
	{
		public LevelAndExpRow() { }
		public LevelAndExpRow(int level, int exp, int? requiredExp)
		{
			this.level = level;
			this.exp = exp;
			this.requiredExp = requiredExp;
		}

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

		public string Key_INTERNAL
		{
			get
			{
				return String.Empty;
			}
		}

		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<LevelAndExpRow>)accessor;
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

		void BuildFieldFrom_INTERNAL(string key, FieldListReader reader)
		{
			if (reader != null)
			{
				// Missing values read as level 1 and exp 0, which match the field initializers,
				// while requiredExp stays null. With a null reader, all three keep their
				// initializers.
				level = reader.GetStructOrDefault<int>(0, 1);
				exp = reader.GetStructOrDefault<int>(1, 0);
				requiredExp = reader.GetNullableStruct<int>(2);
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			// A non-empty key fails here before any id or field is set.
			Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");

			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			// requiredExp is boxed as int?, so a null value becomes a null element at position 2.
			return new object[]
			{
				level,
				exp,
				requiredExp,
			};
		}

		/// <summary>
		/// Only rowId is set; docId stays -1, so the DocId and RowId getters assert on the result.
		/// </summary>
		public static LevelAndExpRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			LevelAndExpRow row = new LevelAndExpRow();
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			// There is no default case, so an index outside 0..2 falls through to the throw below.
			case 0:
				return new DBFieldInfo("level", typeof(int), 1);
			case 1:
				return new DBFieldInfo("exp", typeof(int), 0);
			case 2:
				return new DBFieldInfo("requiredExp", typeof(int?));
			}
			throw new ArgumentException();
		}

		private ITableAccessorForRow<LevelAndExpRow> accessor;
		public int level = 1;
		public int exp;
		public int? requiredExp;
		private long docId = -1;
		private long rowId = Int64.MinValue;
	}
}
