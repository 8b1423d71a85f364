/*
 * Daily mission day boundary: each day turns over at 06:00, not in UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderDailyMission : IEpochDateBorder
	{
		public BorderDailyMission()
		{
		}

		public bool UseUTC { get => false; }

		public TimeSpan BorderTime { get => new TimeSpan(6, 0, 0); }
	}
}
