/*
 * Shop day boundary: each day turns over at 06:00, not in UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderShop : IEpochDateBorder
	{
		public BorderShop()
		{
		}

		public bool UseUTC { get => false; }

		public TimeSpan BorderTime { get => new TimeSpan(6, 0, 0); }
	}
}
