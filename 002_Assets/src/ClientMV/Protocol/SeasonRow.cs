/*
 * Holds one season record keyed by its index and converts it to and from a six-slot positional
 * field list in which only slots 1, 3, 4 and 5 carry data. Binding to a document and to a table
 * accessor works as in ScheduleRow, and DocId, RowId, MarkAsChanged and Delete need it first. The
 * phase travels as its raw string value and timestamps as raw Int64. Nullable timestamps map to
 * and from null slots.
 */
using EvtaRel;
using DrasaBex;
using System;

namespace ClientMV.Protocol
{
	public class SeasonRow : IDocumentRow<Int32>
	{
		private Int64 docId = -1;
		private Int64 rowId = Int64.MinValue;

		public SeasonPhase phase;
		public Timestamp scheduleStartTime;

		public Nullable<Timestamp> startTime;  // 최초 해야 설정됨 (비워둠)
		public Nullable<Timestamp> endTime;  // 시즌 보상이 최종 지급될 때 설정됨 (비워둠)

		public Int32 index;

		private ITableAccessorForRow<SeasonRow> accessor;
		public SeasonRow() { }

		public SeasonRow(Int32 index, SeasonPhase phase, Timestamp scheduleStartTime, Nullable<Timestamp> startTime, Nullable<Timestamp> endTime)
		{
			this.index = index;
			this.phase = phase;
			this.scheduleStartTime = scheduleStartTime;
			this.startTime = startTime;
			this.endTime = endTime;
		}

		public Int64 DocId { get { Assert.IsTrue(docId >= 0, $"아직 테이블에 Add되지 않아서 DocId를 알 수 없습니다."); return docId; } }
		public Int64 RowId { get { Assert.IsTrue(docId >= 0, $"아직 테이블에 Add되지 않아서 RowId를 알 수 없습니다."); return rowId; } }

		/// <summary>
		/// index is written in decimal and parsed back with Int32.Parse, so a key that isn't a
		/// number makes BuildFieldFrom_INTERNAL throw.
		/// </summary>
		public string Key_INTERNAL { get { return "" + index; } }

			void IRow.RegisterTableAccessor_INTERNAL(ITableAccessorForRow accessor) { this.accessor = (ITableAccessorForRow<SeasonRow>)accessor; }

			public void MarkAsChanged(string changeReason)
			{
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
				Assert.IsTrue(docId > 0);

				this.docId = docId;
				this.rowId = rowId;
			}

			private void BuildFieldFrom_INTERNAL(String key, FieldListReader reader)
			{
				index = Int32.Parse(key);

				if (reader != null)
				{
					// Slot 1 holds the phase's raw string, and EnumImpl turns it back into a
					// SeasonPhase.
					phase = EnumImpl<SeasonPhase>.FromRawValue(reader.GetClassOrThrow<String>(1));
					scheduleStartTime = Timestamp.FromRawValue(reader.GetStructOrThrow<Int64>(3));

					{
						Nullable<Int64> temp = reader.GetNullableStruct<Int64>(4);
						// A null slot gives a null startTime; otherwise the raw Int64 becomes a
						// Timestamp.
						startTime = temp != null ? (Timestamp?)Timestamp.FromRawValue(temp.Value) : null;
					}
					{
						Nullable<Int64> temp = reader.GetNullableStruct<Int64>(5);
						endTime = temp != null ? (Timestamp?)Timestamp.FromRawValue(temp.Value) : null;
					}
				}
			}

			void IRow.BuildFrom_INTERNAL(Int64 docId, Int64 rowId, String key, FieldListReader reader)
			{
				((IRow)this).RegisterToDocument_INTERNAL(docId, rowId);
				BuildFieldFrom_INTERNAL(key, reader);
			}

			Object[] IRow.ExportFieldList_INTERNAL()
			{
				// Slots 0 and 2 stay null, and GetFieldInfo has no entry for them either.
				Object[] result = new Object[6];
				// Export requires phase to be set because its raw value fills slot 1.
				Assert.IsNotNull(phase, "phase: null이어서는 안 되는 타입입니다.");
				result[1] = phase.RawValue;
				result[3] = scheduleStartTime.RawValue;
				// A null startTime is written as a null slot, which BuildFieldFrom_INTERNAL reads
				// back as null.
				result[4] = startTime != null ? (Nullable<Int64>)startTime.Value.RawValue : null;
				result[5] = endTime != null ? (Nullable<Int64>)endTime.Value.RawValue : null;
				return result;
			}

			/// <summary>
			/// Builds a detached row from a logged key and field list. rowId is set, but docId
			/// stays -1 and there is no accessor, so the id getters assert and changes throw.
			/// </summary>
			public static SeasonRow CreateDummyFromLog(Int64 rowId, String key, FieldListReader reader)
			{
				SeasonRow row = new SeasonRow();
				row.rowId = rowId;
				row.BuildFieldFrom_INTERNAL(key, reader);
				return row;
			}

			public static DBFieldInfo GetFieldInfo(Int32 index)
			{
				switch (index)
				{
					case 1: return new DBFieldInfo("phase", typeof(SeasonPhase));
					case 3: return new DBFieldInfo("scheduleStartTime", typeof(Timestamp));
					case 4: return new DBFieldInfo("startTime", typeof(Nullable<Timestamp>));
					case 5: return new DBFieldInfo("endTime", typeof(Nullable<Timestamp>));

					// Index 0, index 2 and anything outside 1 to 5 throw.
					default: throw new ArgumentException();
				}
			}

	}
}
