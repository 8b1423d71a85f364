/*
 * Holds one schedule record keyed by scheduleId and converts it to and from a six-slot positional
 * field list. A row must first be bound to a document through RegisterToDocument_INTERNAL,
 * directly or via BuildFrom_INTERNAL, and given a table accessor. Only then can DocId, RowId,
 * MarkAsChanged and Delete be used. Slot i must mean the same field in ExportFieldList_INTERNAL,
 * BuildFieldFrom_INTERNAL and GetFieldInfo, and timestamps travel as raw Int64 values.
 */
using EvtaRel;
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
	public class ScheduleRow : IDocumentRow<Int64>
	{
		/// <summary>
		/// -1 marks a row not yet added to a document, and the DocId and RowId getters assert on
		/// it.
		/// </summary>
		private Int64 docId = -1;
		private Int64 rowId = Int64.MinValue;

		public Timestamp startTime;
		public Timestamp endTime;
		public Int32 maxPreparingPeriodSec;  // 이벤트 시작 전에 대기하는 최대 시간
		public Int32 maxFinishingPeriodSec;  // 이벤트 종료 이후에 대기하는 최대 시간
		public Int32 maxArchivingPeriodSec;  // 이벤트 정보가 DB상에 보존되는 시간
		public Nullable<Int32> repeatPeriodSec;  // 이벤트가 반복적으로 시행되는 경우에만 값 입력하며, 없으면 null로 출력됨
		public Int64 scheduleId;

		private ITableAccessorForRow<ScheduleRow> accessor;
		public ScheduleRow() { }

		public ScheduleRow(Int64 scheduleId, Timestamp startTime, Timestamp endTime, Int32 maxPreparingPeriodSec, Int32 maxFinishingPeriodSec, Int32 maxArchivingPeriodSec, Nullable<Int32> repeatPeriodSec)
		{
			this.scheduleId = scheduleId;
			this.startTime = startTime;
			this.endTime = endTime;
			this.maxPreparingPeriodSec = maxPreparingPeriodSec;
			this.maxFinishingPeriodSec = maxFinishingPeriodSec;
			this.maxArchivingPeriodSec = maxArchivingPeriodSec;
			this.repeatPeriodSec = repeatPeriodSec;
		}

		public Int64 DocId { get { Assert.IsTrue(docId >= 0, $"아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }
		public Int64 RowId { get { Assert.IsTrue(docId >= 0, $"아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		/// <summary>
		/// The key is scheduleId in decimal, so 42 gives "42", which BuildFieldFrom_INTERNAL turns
		/// back into 42 with Int64.Parse.
		/// </summary>
		public string Key_INTERNAL { get { return "" + scheduleId; } }

			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<ScheduleRow>)accessor; }

			public void MarkAsChanged(string changeReason)
			{
				// accessor stays null until RegisterTableAccessor_INTERNAL runs, so rows built by
				// the constructors or CreateDummyFromLog fail here.
				if (accessor == null) throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
				accessor.MarkAsChanged(this, changeReason);
			}

			public void Delete(string deleteReason)
			{
				if (accessor == null) throw new InvalidOperationException("이 Row 객체는 트랜잭션에 연결되어 있지 않으므로, 이 객체를 통해서 변경 작업을 할 수 없습니다.");
				accessor.Delete(this, deleteReason);
			}

			void IRow.RegisterToDocument_INTERNAL(Int64 docId, Int64 rowId)
			{
				// Only positive ids are accepted, so a registered row always passes the DocId
				// getter's >= 0 check.
				Assert.IsTrue(docId > 0);

				this.docId = docId;
				this.rowId = rowId;
			}

			private void BuildFieldFrom_INTERNAL(String key, FieldListReader reader)
			{
				scheduleId = Int64.Parse(key);

				// With a null reader only the key is restored, and the other fields keep their
				// current values, which are the defaults on a new row.
				if (reader != null)
				{
					startTime = Timestamp.FromRawValue(reader.GetStructOrThrow<Int64>(0));
					endTime = Timestamp.FromRawValue(reader.GetStructOrThrow<Int64>(1));
					maxPreparingPeriodSec = reader.GetStructOrThrow<Int32>(2);
					maxFinishingPeriodSec = reader.GetStructOrThrow<Int32>(3);
					maxArchivingPeriodSec = reader.GetStructOrThrow<Int32>(4);
					repeatPeriodSec = reader.GetNullableStruct<Int32>(5);
				}
			}

			void IRow.BuildFrom_INTERNAL(Int64 docId, Int64 rowId, String key, FieldListReader reader)
			{
				((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
				BuildFieldFrom_INTERNAL(key, reader);
			}

			Object[] IRow.ExportFieldList_INTERNAL()
			{
				Object[] result = new Object[6];
				result[0] = startTime.RawValue;
				result[1] = endTime.RawValue;
				result[2] = maxPreparingPeriodSec;
				result[3] = maxFinishingPeriodSec;
				result[4] = maxArchivingPeriodSec;
				result[5] = repeatPeriodSec;
				return result;
			}

			/// <summary>
			/// Builds a detached row from a logged key and field list. rowId is set, but docId
			/// stays -1 and no accessor is attached, so DocId and RowId assert and MarkAsChanged
			/// and Delete throw.
			/// </summary>
			public static ScheduleRow CreateDummyFromLog(Int64 rowId, String key, FieldListReader reader)
			{
				ScheduleRow row = new ScheduleRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL(key, reader);
				return row;
			}

			public static DBFieldInfo GetFieldInfo(Int32 index)
			{
				switch (index)
				{
					case 0: return new DBFieldInfo("startTime", typeof(Timestamp));
					case 1: return new DBFieldInfo("endTime", typeof(Timestamp));
					case 2: return new DBFieldInfo("maxPreparingPeriodSec", typeof(Int32));
					case 3: return new DBFieldInfo("maxFinishingPeriodSec", typeof(Int32));
					case 4: return new DBFieldInfo("maxArchivingPeriodSec", typeof(Int32));
					case 5: return new DBFieldInfo("repeatPeriodSec", typeof(Nullable<Int32>));

					// Only indexes 0 to 5 exist, matching the exported array.
					default: throw new ArgumentException();
				}
			}

	}
}
