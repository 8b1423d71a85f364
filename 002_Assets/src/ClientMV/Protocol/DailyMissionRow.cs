using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using DrasaBex;

namespace ClientMV.Protocol
{
	/// <summary>
	/// Keyed by missionName, so a mission's date, progress, limit and times are held in one row
	/// under its name.
	/// </summary>
	public class DailyMissionRow : IDocumentRow<System.String>
	{
		public EpochDate<EpochDateBorder.BorderDailyMission> date;
		public int progress;
		public int limit;
		/// <summary>
		/// Both times are optional. A null is exported as null and read back as null, and any other
		/// value is exported as its raw long.
		/// </summary>
		public Timestamp? rewardedTime;
		public Timestamp? lastProgressAt;

		public System.String missionName;

		public DailyMissionRow()
		{
		}
		
		public DailyMissionRow(System.String missionName, EpochDate<EpochDateBorder.BorderDailyMission> date, int progress, int limit, Timestamp? rewardedTime, Timestamp? lastProgressAt)
		{
			this.missionName = missionName;
			this.date = date;
			this.progress = progress;
			this.limit = limit;
			this.rewardedTime = rewardedTime;
			this.lastProgressAt = lastProgressAt;
		}

		private ITableAccessorForRow<DailyMissionRow> accessor;
		/// <summary>
		/// -1 means the row is not yet added. DocId asserts until RegisterToDocument_INTERNAL
		/// stores a positive id.
		/// </summary>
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
		public System.String Key_INTERNAL => missionName;

		/// <summary>
		/// \~korean
		/// 이 객체에 대한 변경 작업(MarkAsChanged/Delete)을 수행하기 위해, 개발자가 직접 호출하는 메서드가 아니며, 이 객체가 문서로부터 로드된 이후 문서가 저장되기 전에, 문서로부터 호출됨
		/// </summary>		
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<DailyMissionRow>)accessor;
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
			// The key is restored before the reader is checked, so even a null reader yields a row
			// with its missionName. The other fields keep their defaults.
			missionName = key;

			if (reader != null)
			{
				{
					// Indexes 0 to 4 here must match ExportFieldList_INTERNAL and GetFieldInfo.
					// Shifting one index misreads every later field.
					date = EpochDate<EpochDateBorder.BorderDailyMission>.FromRawValue(reader.GetStructOrThrow<System.Int32>(0));
				}
				
				{
					progress = reader.GetStructOrThrow<System.Int32>(1);
				}
				
				{
					limit = reader.GetStructOrThrow<System.Int32>(2);
				}
				
				{
					// GetNullableStruct lets a stored null come back as a null Timestamp instead
					// of failing like GetStructOrThrow.
					var value = reader.GetNullableStruct<System.Int64>(3);
					rewardedTime = value.HasValue ? Timestamp.FromRawValue(value.Value) : (Timestamp?)null;
				}
				
				{
					var value = reader.GetNullableStruct<System.Int64>(4);
					lastProgressAt = value.HasValue ? Timestamp.FromRawValue(value.Value) : (Timestamp?)null;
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
			System.Object[] lst = new System.Object[5];
			{
				lst[0] = date.RawValue;
			}
			{
				lst[1] = progress;
			}
			{
				lst[2] = limit;
			}
			{
				// An unset time is written as null, which the GetNullableStruct reads turn back
				// into null.
				lst[3] = rewardedTime?.RawValue;
			}
			{
				lst[4] = lastProgressAt?.RawValue;
			}
			return lst;
		}

		/// <summary>
		/// The dummy has a row id but no document id or accessor, so DocId asserts and
		/// MarkAsChanged and Delete throw.
		/// </summary>
		public static DailyMissionRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var dummyRow = new DailyMissionRow();
			dummyRow.rowId = rowId;
			dummyRow.BuildFieldFrom_INTERNAL(key, reader);
			
			return dummyRow;
		}		
		
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("date", typeof(EpochDate<EvtaRel.EpochDateBorder.BorderDailyMission>));
				case 1: return new DBFieldInfo("progress", typeof(System.Int32));
				case 2: return new DBFieldInfo("limit", typeof(System.Int32));
				// Reports Timestamp?, while the slot holds a nullable raw long.
				case 3: return new DBFieldInfo("rewardedTime", typeof(Timestamp?));
				case 4: return new DBFieldInfo("lastProgressAt", typeof(Timestamp?));
				default: throw new System.ArgumentException();
			}
		}
	}
}
