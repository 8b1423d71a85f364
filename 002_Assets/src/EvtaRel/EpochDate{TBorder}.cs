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

		// timestamp 가 속한 날짜. 날짜는 BorderTime 에 바뀌고, UseUTC 가 아니면 유저 시간대(timezoneOffset) 기준입니다.
		public static EpochDate<TBorder> FromTimestamp(DrasaBex.Timestamp timestamp, TimezoneOffset timezoneOffset = null)
		{
			// TBorder is created on every call, so it must have a public parameterless constructor
			// or this throws.
			TBorder border = Activator.CreateInstance<TBorder>();
			// BorderTime moves the start of the day. With a 5-hour border, 04:00 still counts as
			// the previous day.
			TimeSpan sinceEpoch = timestamp.ToDateTime(DrasaBex.Timezone.UTC) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) - border.BorderTime;
			if (!border.UseUTC && timezoneOffset != null)
				sinceEpoch += timezoneOffset.Offset;
			// Floor is used rather than a cast, so instants before 1970 land on negative days,
			// e.g. -0.5 gives -1 and not 0.
			return new EpochDate<TBorder>((int)Math.Floor(sinceEpoch.TotalDays));
		}

		// 이 날짜가 시작되는 시각: 1970-01-01 부터 RawValue 일 뒤의 BorderTime. UseUTC 가 아니면 유저 시간대(timezoneOffset)의 그 시각입니다.
		public DrasaBex.Timestamp ToTimestamp(TimezoneOffset timezoneOffset)
		{
			TBorder border = Activator.CreateInstance<TBorder>();
			DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) + TimeSpan.FromDays(RawValue) + border.BorderTime;
			if (!border.UseUTC && timezoneOffset != null)
				start -= timezoneOffset.Offset;
			return DrasaBex.Timestamp.FromDateTime(start, DrasaBex.Timezone.UTC);
		}

		// 이 날짜의 요일 (1970-01-01 은 목요일)
		public DayOfWeek DayOfWeek
		{
			// The double modulo keeps negative RawValue in 0..6. For example, -1 gives (3 % 7 + 7)
			// % 7 = 3, which is Wednesday.
			get { return (DayOfWeek)(((RawValue + (int)DayOfWeek.Thursday) % 7 + 7) % 7); }
		}

		public override string ToString()
		{
			return RawValue.ToString();
		}
	}
}
