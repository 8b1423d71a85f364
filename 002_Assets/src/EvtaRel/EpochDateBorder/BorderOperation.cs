/*
 * Day border for operations, falling at 06:00, with UseUTC false, so not UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderOperation : IEpochDateBorder
	{
		public BorderOperation()
		{
		}

		public bool UseUTC { get => false; }

		public TimeSpan BorderTime { get => new TimeSpan(6, 0, 0); }
	}
}
