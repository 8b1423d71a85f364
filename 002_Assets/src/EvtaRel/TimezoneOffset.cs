/*
 * Stores a UTC offset and converts it to and from a signed hh:mm string.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace EvtaRel
{
	// 유저의 시간대 (UTC 와의 차이). DB 에는 "+09:00" 같은 문자열로 저장됩니다.
	[JsonConverter(typeof(CustomClassFieldConverter<TimezoneOffset, string>))]
	public class TimezoneOffset : DrasaBex.ICustomFieldType<string>
	{
		public readonly TimeSpan Offset;

		public TimezoneOffset(TimeSpan offset)
		{
			Offset = offset;
		}

		public string RawValue
		{
			// The sign is written separately and hh:mm uses the absolute value, so minus 5 h 30 m
			// gives "-05:30".
			get { return (Offset < TimeSpan.Zero ? "-" : "+") + Offset.Duration().ToString(@"hh\:mm", CultureInfo.InvariantCulture); }
		}

		public static TimezoneOffset FromRawValue(string rawValue)
		{
			TimeSpan offset = TimeSpan.ParseExact(rawValue.TrimStart('+', '-'), @"hh\:mm", CultureInfo.InvariantCulture);
			// TrimStart drops the leading signs before parsing, and a leading minus then negates
			// the parsed span.
			return new TimezoneOffset(rawValue.StartsWith("-") ? offset.Negate() : offset);
		}
	}
}
