/*
 * Day boundary at midnight: each day turns over at 00:00, not in UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderLocalZero : IEpochDateBorder
	{
		public BorderLocalZero()
		{
		}

		public bool UseUTC { get => false; }

		public TimeSpan BorderTime { get => new TimeSpan(0, 0, 0); }
	}
}
