/*
 * Converts a KST wall-clock time to a Timestamp and checks its UTC value, day flooring, TimeSpan
 * arithmetic, comparisons and underflow below MinValue. Serialisation must write exactly the
 * BitConverter bytes of RawValue and read back an equal value.
 */
using System;
using System.IO;
using DrasaBex;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
	public class TimestampTest
	{
		[Fact]
		public void ArithmeticComparisonAndSerialisedForm()
		{
			var t = Timestamp.FromDateTime(new DateTime(2020, 3, 2, 5, 0, 0), Timezone.KST);
			// KST is nine hours ahead of UTC, so 05:00 on 2 March is 20:00 on 1 March.
			Assert.Equal(new DateTime(2020, 3, 1, 20, 0, 0), t.ToDateTime(Timezone.UTC));
			// Flooring follows KST days, giving midnight on 2 March KST rather than the UTC date.
			Assert.Equal(Timestamp.FromDateTime(new DateTime(2020, 3, 2), Timezone.KST), t.FloorByDay(Timezone.KST));

			var later = t + TimeSpan.FromHours(30);
			Assert.Equal(TimeSpan.FromHours(30), later - t);
			Assert.Equal(t, later - TimeSpan.FromHours(30));
			Assert.True(t < later && later >= t && t != later);
			Assert.Throws<ArgumentOutOfRangeException>(() => Timestamp.MinValue - TimeSpan.FromSeconds(1));

			var stream = new MemoryStream();
			using (var w = new BinaryWriterForCpp(stream))
			{
				later.Serialize(w);
			}
			var bytes = stream.ToArray();
			Assert.Equal(BitConverter.GetBytes(later.RawValue), bytes);
			// Starting from MinValue means Deserialize must overwrite the value for the equality
			// to hold.
			var back = Timestamp.MinValue;
			back.Deserialize(new BinaryReaderForCpp(new MemoryStream(bytes)));
			Assert.Equal(later, back);
		}
	}
}
