/*
 * Day border for arena penalties, falling at 01:00 in UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderArenaPenalty : IEpochDateBorder
	{
		public bool UseUTC { get => true; }

		public TimeSpan BorderTime { get => new TimeSpan(1, 0, 0); }
	}
}
