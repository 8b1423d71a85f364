namespace EvtaRel
{
	public static class DayOfWeeksExtMethod
	{
		/// <summary>
		/// 요일마다 켜고 끈 값으로 요일 조합을 만듭니다.
		/// </summary>
		public static DayOfWeeks Of(bool? sunday, bool? monday, bool? tuesday, bool? wednesday, bool? thursday, bool? friday, bool? saturday)
		{
			DayOfWeeks days = DayOfWeeks.None;
			if (sunday == true) days |= DayOfWeeks.Sunday;
			if (monday == true) days |= DayOfWeeks.Monday;
			if (tuesday == true) days |= DayOfWeeks.Tuesday;
			if (wednesday == true) days |= DayOfWeeks.Wednesday;
			if (thursday == true) days |= DayOfWeeks.Thursday;
			if (friday == true) days |= DayOfWeeks.Friday;
			if (saturday == true) days |= DayOfWeeks.Saturday;
			return days;
		}

		/// <summary>
		/// 요일 조합에 그 요일이 들어 있는지 (DayOfWeeks 는 일요일부터 한 비트씩)
		/// </summary>
		public static bool Contains(this DayOfWeeks days, System.DayOfWeek dayOfWeek)
		{
			return (days & (DayOfWeeks)(1 << (int)dayOfWeek)) != 0;
		}
	}
}
