using System;
using DrasaBex;

namespace EvtaRel
{
	// 1970-01-01 부터 센 날짜. TBorder(EpochDateBorder.*) 가 날짜가 바뀌는 시각을 정합니다.
	public struct EpochDate<TBorder> : IEquatable<EpochDate<TBorder>> where TBorder : IEpochDateBorder
	{
		public readonly int RawValue;

		private EpochDate(int rawValue)
		{
			RawValue = rawValue;
		}

		public static EpochDate<TBorder> FromRawValue(int rawValue)
		{
			return new EpochDate<TBorder>(rawValue);
		}

		// timestamp 가 속한 날짜. 날짜는 TBorder 의 BorderTime 에 바뀌고, UseUTC 가 아니면 그 시각은 유저의 시간대(timezoneOffset) 기준입니다.
		public static EpochDate<TBorder> FromTimestamp(Timestamp timestamp, TimezoneOffset timezoneOffset)
		{
			TBorder border = Activator.CreateInstance<TBorder>();
			DateTime time = timestamp.ToDateTime(Timezone.UTC);
			if (border.UseUTC == false)
			{
				time += timezoneOffset.Offset;
			}
			TimeSpan sinceEpoch = time - border.BorderTime - new DateTime(1970, 1, 1, 0, 0, 0, time.Kind);
			return new EpochDate<TBorder>((int)Math.Floor(sinceEpoch.TotalDays));
		}

		public bool Equals(EpochDate<TBorder> other)
		{
			return RawValue == other.RawValue;
		}

		public override bool Equals(object obj)
		{
			return obj is EpochDate<TBorder> && Equals((EpochDate<TBorder>)obj);
		}

		public override int GetHashCode()
		{
			return RawValue;
		}

		public static bool operator ==(EpochDate<TBorder> x, EpochDate<TBorder> y)
		{
			return x.Equals(y);
		}

		public static bool operator !=(EpochDate<TBorder> x, EpochDate<TBorder> y)
		{
			return !x.Equals(y);
		}

		public override string ToString()
		{
			return RawValue.ToString();
		}
	}
}
