/*
 * Records four optional moments (login, logout, withdraw, attend) as the single row of a singular
 * table keyed by String.Empty. Each moment is a nullable Timestamp that is stored as a nullable
 * raw long at positions 0 to 3. BuildFieldFrom_INTERNAL converts them on read and
 * ExportFieldList_INTERNAL converts them back. Rows are bound to their document by
 * BuildFrom_INTERNAL and need a registered accessor before MarkAsChanged or Delete.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class LoginTimeRow : IDocumentSingularRow
	{
		public LoginTimeRow() { }
		public LoginTimeRow(Timestamp? loginTime, Timestamp? logoutTime, Timestamp? withdrawTime, Timestamp? attendTime)
		{
			this.loginTime = loginTime;
			this.logoutTime = logoutTime;
			this.withdrawTime = withdrawTime;
			this.attendTime = attendTime;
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
			this.accessor = (ITableAccessorForRow<LoginTimeRow>)accessor;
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
				{
					// Each block reads one nullable long. If only position 0 holds a value,
					// loginTime is set while logoutTime, withdrawTime and attendTime stay null.
					long? t = reader.GetNullableStruct<long>(0);
					loginTime = t.HasValue ? new Timestamp?(Timestamp.FromRawValue(t.Value)) : new Timestamp?();
				}
				{
					long? t = reader.GetNullableStruct<long>(1);
					logoutTime = t.HasValue ? new Timestamp?(Timestamp.FromRawValue(t.Value)) : new Timestamp?();
				}
				{
					long? t = reader.GetNullableStruct<long>(2);
					withdrawTime = t.HasValue ? new Timestamp?(Timestamp.FromRawValue(t.Value)) : new Timestamp?();
				}
				{
					long? t = reader.GetNullableStruct<long>(3);
					attendTime = t.HasValue ? new Timestamp?(Timestamp.FromRawValue(t.Value)) : new Timestamp?();
				}
			}
		}

		void IRow.BuildFrom_INTERNAL(long docId, long rowId, string key, FieldListReader reader)
		{
			// A non-empty key fails this assert before the ids are registered.
			Assert.IsTrue(key == String.Empty, "단수 테이블에 들어가는 행은 키가 반드시 String.Empty여야 합니다.");

			((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
			BuildFieldFrom_INTERNAL(key, reader);
		}

		object[] IRow.ExportFieldList_INTERNAL()
		{
			return new object[]
			{
				(loginTime == null) ? ((long?) null) : (loginTime.Value.RawValue),
				(logoutTime == null) ? ((long?) null) : (logoutTime.Value.RawValue),
				(withdrawTime == null) ? ((long?) null) : (withdrawTime.Value.RawValue),
				(attendTime == null) ? ((long?) null) : (attendTime.Value.RawValue),
			};
		}

		/// <summary>
		/// The result has no docId and no accessor, so it is read-only and its DocId and RowId
		/// getters assert.
		/// </summary>
		public static LoginTimeRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			LoginTimeRow row = new LoginTimeRow();
			row.rowId = rowId;
			row.BuildFieldFrom_INTERNAL(key, reader);
			return row;
		}

		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
			// None of the four fields declares a default, and any index other than 0..3 throws.
			default:
				throw new ArgumentException();
			case 0:
				return new DBFieldInfo("loginTime", typeof(Timestamp?));
			case 1:
				return new DBFieldInfo("logoutTime", typeof(Timestamp?));
			case 2:
				return new DBFieldInfo("withdrawTime", typeof(Timestamp?));
			case 3:
				return new DBFieldInfo("attendTime", typeof(Timestamp?));
			}
		}

		private ITableAccessorForRow<LoginTimeRow> accessor;
		public Timestamp? loginTime;
		public Timestamp? logoutTime;
		public Timestamp? withdrawTime;
		public Timestamp? attendTime;
		private long docId = -1;
		private long rowId = Int64.MinValue;
	}
}
