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
	}
}
