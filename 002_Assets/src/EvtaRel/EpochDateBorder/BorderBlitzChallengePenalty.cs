/*
 * Blitz challenge penalty day boundary: each day turns over at 01:00 UTC.
 */
using System;

namespace EvtaRel.EpochDateBorder
{
	public class BorderBlitzChallengePenalty : IEpochDateBorder
	{
		public BorderBlitzChallengePenalty()
		{
		}

		public bool UseUTC { get => true; }

		public TimeSpan BorderTime { get => new TimeSpan(1, 0, 0); }
	}
}
