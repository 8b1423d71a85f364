using System;
using UnityEngine;

namespace EvtaRel.EpochDateBorder
{
	public class BorderInfinity : IEpochDateBorder
	{
		public bool UseUTC
		{
			get { return false; }
		}
		/// <summary>
		/// UseUTC is false, so this 06:00 border is not taken in UTC.
		/// </summary>
		public TimeSpan BorderTime
		{
			// 6시 (GameDate의 계산법과 문맥이 다르니 주의 하세요!)
			get { return new TimeSpan(6, 0, 0); }
		}
	}
}
