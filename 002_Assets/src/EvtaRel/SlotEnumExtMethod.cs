using System;

namespace EvtaRel
{
	/// <summary>
	/// 표준 전장(Battlefield.Row 줄 x Battlefield.Column 레인)에서 슬롯의 위치 계산. 인덱스 = 줄 * Column + 레인.
	/// </summary>
	public static class SlotEnumExtMethod
	{
		public static int GetIndex(this SlotEnum slotEnum)
		{
			return (int)slotEnum;
		}

		public static int GetLine(this SlotEnum slotEnum)
		{
			return slotEnum.GetIndex() / Duel.Battlefield.Column;
		}

		public static int GetLane(this SlotEnum slotEnum)
		{
			return slotEnum.GetIndex() % Duel.Battlefield.Column;
		}

		public static SlotEnum ConvertIndexToSlotEnum(this int index)
		{
			return (SlotEnum)index;
		}

		/// <summary>
		/// 둘러싼 8칸 중 하나인지
		/// </summary>
		public static bool IsNeighbor(this SlotEnum a, SlotEnum b)
		{
			var lineGap = Math.Abs(a.GetLine() - b.GetLine());
			var laneGap = Math.Abs(a.GetLane() - b.GetLane());
			return a != b && lineGap <= 1 && laneGap <= 1;
		}

		/// <summary>
		/// 상하좌우 4칸 중 하나인지
		/// </summary>
		public static bool IsCrossNeighbor(this SlotEnum a, SlotEnum b)
		{
			var lineGap = Math.Abs(a.GetLine() - b.GetLine());
			var laneGap = Math.Abs(a.GetLane() - b.GetLane());
			return lineGap + laneGap == 1;
		}

		/// <summary>
		/// 같은 줄이나 같은 레인(십자 방향)에 있는지
		/// </summary>
		public static bool IsCross(this SlotEnum a, SlotEnum b)
		{
			return a != b && (a.GetLine() == b.GetLine() || a.GetLane() == b.GetLane());
		}
	}
}
