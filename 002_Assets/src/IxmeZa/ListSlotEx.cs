/*
 * Sorts a list of slots in place relative to an origin slot, with the comparison chosen by
 * SlotSortType. The grid modes compare Column and Row values, while the clockwise mode uses the
 * slots' world positions. A SlotSortType value with no case here leaves the list untouched.
 * List.Sort is not stable, so slots with equal keys may come out in any order.
 */
namespace IxmeZa
{
	using ClientMV;
	using ClientMV.DuelScene;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public static class ListSlotEx
	{
		public static void Sort(this List<Slot> targets, Slot origin, SlotSortType type)
		{
			switch (type)
			{
				case SlotSortType.NearFromOrigin:
					targets.Sort((x, y) =>
					{
						// This is squared grid distance, which orders the same as true distance
						// without a square root. For example, origin (2,2) to slot (3,4) gives 1 +
						// 4 = 5.
						float distX = Mathf.Pow(Mathf.Abs(origin.Column - x.Column), 2f) + Mathf.Pow(Mathf.Abs(origin.Row - x.Row), 2f);
						float distY = Mathf.Pow(Mathf.Abs(origin.Column - y.Column), 2f) + Mathf.Pow(Mathf.Abs(origin.Row - y.Row), 2f);
						if (distX < distY) { return -1; }
						if (distX > distY) { return 1; }
						return 0;
					});
					break;

				case SlotSortType.FarFromOrigin:
					targets.Sort((x, y) =>
					{
						float distX = Mathf.Pow(Mathf.Abs(origin.Column - x.Column), 2f) + Mathf.Pow(Mathf.Abs(origin.Row - x.Row), 2f);
						float distY = Mathf.Pow(Mathf.Abs(origin.Column - y.Column), 2f) + Mathf.Pow(Mathf.Abs(origin.Row - y.Row), 2f);
						// The return values are swapped relative to NearFromOrigin, so the largest
						// distance comes first.
						if (distX < distY) { return 1; }
						if (distX > distY) { return -1; }
						return 0;
					});
					break;

				case SlotSortType.ClockwiseAroundOrigin:
					// Gives the angle from world +Z. Acos yields 0 to 180, and the cross product's
					// y (the sign of the x offset) decides whether to keep it or use 360 minus it.
					// For example, a slot toward +X gives 90 and one toward -X gives 270, so
					// ascending order runs from +Z through +X.
					Func<Slot, float> getAngleFromZAxis = (Slot toSlot) =>
					{
						Vector3 zAxis = new Vector3(0f, 0f, 1f);
						Vector3 direction = (toSlot.transform.position - origin.transform.position).normalized;
						float angle = Mathf.Acos(Vector3.Dot(zAxis, direction)) * Mathf.Rad2Deg;
						float side = Vector3.Cross(zAxis, direction).normalized.y;
						return side >= 0f ? angle : 360f - angle;
					};
					targets.Sort((x, y) =>
					{
						float angleX = getAngleFromZAxis(x);
						float angleY = getAngleFromZAxis(y);
						if (angleX < angleY) { return -1; }
						if (angleX > angleY) { return 1; }
						return 0;
					});
					break;

				case SlotSortType.NearFromOriginColumn:
					targets.Sort((x, y) =>
					{
						int distX = Mathf.Abs(origin.Column - x.Column);
						int distY = Mathf.Abs(origin.Column - y.Column);
						if (distX < distY) { return -1; }
						if (distX > distY) { return 1; }
						return 0;
					});
					break;

				case SlotSortType.NearFromOriginRow:
					targets.Sort((x, y) =>
					{
						int distX = Mathf.Abs(origin.Row - x.Row);
						int distY = Mathf.Abs(origin.Row - y.Row);
						if (distX < distY) { return -1; }
						if (distX > distY) { return 1; }
						return 0;
					});
					break;

				case SlotSortType.Column:
					targets.Sort((x, y) =>
					{
						if (x.Column < y.Column) { return -1; }
						if (x.Column > y.Column) { return 1; }
						return 0;
					});
					break;

				case SlotSortType.Row:
					targets.Sort((x, y) =>
					{
						if (x.Row < y.Row) { return -1; }
						if (x.Row > y.Row) { return 1; }
						return 0;
					});
					break;
			}
		}
	}
}
