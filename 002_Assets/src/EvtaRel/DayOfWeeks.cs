using System;

namespace EvtaRel
{
	// 요일 조합 (EventNewsItem 을 표시할 요일)
	[Flags]
	public enum DayOfWeeks
	{
		None = 0,
		Sunday = 1,
		Monday = 2,
		Tuesday = 4,
		Wednesday = 8,
		Thursday = 16,
		Friday = 32,
		Saturday = 64,
		All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday,
	}
}
