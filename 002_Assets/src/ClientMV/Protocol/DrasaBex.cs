using EvtaRel;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using DrasaBex;

namespace ClientMV.Protocol
{
	/// <summary>
	/// Keyed by type. Key_INTERNAL writes type.ToString(), and BuildFieldFrom_INTERNAL parses it
	/// back with EnumImpl.FromRawValue, so the two forms must round-trip.
	/// </summary>
	public class AttendanceRewardRow : IDocumentRow<AttendanceRewardType>
	{
		public string sheet;
		public EpochDate<EpochDateBorder.BorderAttendance> date;
		public int index;
		public bool completeRewardReceived;
		public EpochDate<EpochDateBorder.BorderAttendance>? expireAt;

		public AttendanceRewardType type;

		public AttendanceRewardRow()
		{
		}
		
		public AttendanceRewardRow(AttendanceRewardType type, string sheet, EpochDate<EpochDateBorder.BorderAttendance> date, int index, bool completeRewardReceived, EpochDate<EpochDateBorder.BorderAttendance>? expireAt)
		{
			this.type = type;
			this.sheet = sheet;
			this.date = date;
			this.index = index;
			this.completeRewardReceived = completeRewardReceived;
			this.expireAt = expireAt;
		}

		private ITableAccessorForRow<AttendanceRewardRow> accessor;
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
		public string Key_INTERNAL => type.ToString();

		/// <summary>
		/// \~korean
		/// 이 객체에 대한 변경 작업(MarkAsChanged/Delete)을 수행하기 위해, 개발자가 직접 호출하는 메서드가 아니며, 이 객체가 문서로부터 로드된 이후 문서가 저장되기 전에, 문서로부터 호출됨
		/// </summary>		
		void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor)
		{
			this.accessor = (ITableAccessorForRow<AttendanceRewardRow>)accessor;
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
			// The key is parsed before the null-reader check, so type is set even when no fields
			// are read.
			type = EnumImpl<AttendanceRewardType>.FromRawValue(key);

			if (reader != null)
			{
				{
					sheet = reader.GetClassOrThrow<System.String>(0);
				}
				
				{
					// The date is stored as a raw Int32 and rebuilt with the attendance border
					// type.
					date = EpochDate<EpochDateBorder.BorderAttendance>.FromRawValue(reader.GetStructOrThrow<System.Int32>(1));
				}
				
				{
					index = reader.GetStructOrThrow<System.Int32>(2);
				}
				
				{
					// Falls back to false, matching the default GetFieldInfo gives index 3.
					completeRewardReceived = reader.GetStructOrDefault<System.Boolean>(3, false);
				}				
				{
					// A stored null stays null; otherwise the raw Int32 is turned back into an
					// EpochDate.
					var value = reader.GetNullableStruct<System.Int32>(4);
					expireAt = value.HasValue ? EpochDate<EpochDateBorder.BorderAttendance>.FromRawValue(value.Value) : (EpochDate<EpochDateBorder.BorderAttendance>?)null;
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
			// 5 slots for indices 0..4; type is excluded because it is the key.
			System.Object[] lst = new System.Object[5];
			{
				Assert.IsNotNull(sheet, "sheet: null이어서는 안 되는 타입입니다.");
				lst[0] = sheet;
			}
			{
				lst[1] = date.RawValue;
			}
			{
				lst[2] = index;
			}
			{
				lst[3] = completeRewardReceived;
			}
			{
				// A null expireAt exports as null, which BuildFieldFrom_INTERNAL maps back to
				// null.
				lst[4] = expireAt?.RawValue;
			}
			return lst;
		}

		public static AttendanceRewardRow CreateDummyFromLog(long rowId, string key, FieldListReader reader)
		{
			var dummyRow = new AttendanceRewardRow();
			dummyRow.rowId = rowId;
			dummyRow.BuildFieldFrom_INTERNAL(key, reader);
			
			return dummyRow;
		}		
		
		public static DBFieldInfo GetFieldInfo(int index)
		{
			switch (index)
			{
				case 0: return new DBFieldInfo("sheet", typeof(System.String));
				case 1: return new DBFieldInfo("date", typeof(EpochDate<EpochDateBorder.BorderAttendance>));
				case 2: return new DBFieldInfo("index", typeof(System.Int32));
				case 3: return new DBFieldInfo("completeRewardReceived", typeof(System.Boolean), false);
				case 4: return new DBFieldInfo("expireAt", typeof(EpochDate<EpochDateBorder.BorderAttendance>?));
				default: throw new System.ArgumentException();
			}
		}
	}
}
