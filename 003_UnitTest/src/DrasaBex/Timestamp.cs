/*
 * Holds a point in time as whole seconds past ZeroUTC and rejects negative values. Converting to
 * and from DateTime shifts by a Timezone's fixed offset. Comparison, equality, hashing and
 * arithmetic all use RawValue. Serialization writes that value as an Int64 through
 * BinaryWriterForCpp, and deserialization reads it back through BinaryReaderForCpp.
 */
using System;

namespace DrasaBex
{
    public struct Timestamp : ICustomFieldType<Int64>, ISerializable, IDeserializable, IComparable<Timestamp>, IEquatable<Timestamp>
    {
        static readonly Int64 rawMinValue = 0;
        /// <summary>
        /// Declared before the fields that call FromDateTime, because static fields initialize in
        /// textual order; placed after them, it would still be a default DateTime when they use it.
        /// </summary>
        static readonly DateTime ZeroUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly Timestamp LongTimeAgo = FromDateTime(new DateTime(1977, 5, 25, 0, 0, 0, DateTimeKind.Utc), Timezone.UTC);
        public static readonly Timestamp DistantFuture = FromDateTime(new DateTime(2999, 12, 31, 0, 0, 0, DateTimeKind.Utc), Timezone.UTC);
        public static readonly Timestamp MinValue = new Timestamp(rawMinValue);
        /// <summary>
        /// Used by the parameterless ToDateTime and ToString; the setter rejects null.
        /// </summary>
        static Timezone defaultTimezone = Timezone.KST;
        static public Timezone DefaultTimezone
        {
            get
            {
                return defaultTimezone;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                defaultTimezone = value;
            }
        }
        public Int64 RawValue
        {
            get;
            private set;
        }

        public Timestamp(Int64 timestamp)
        {
            // Every construction, including Deserialize and the arithmetic operators, passes this
            // check, so any result below zero throws.
            if (timestamp < rawMinValue)
            {
                throw new ArgumentOutOfRangeException("Timestamp 유효 범위를 벗어납니다: " + timestamp);
            }

            this.RawValue = timestamp;
        }

        public static Timestamp FromRawValue(Int64 timestamp)
        {
            return new Timestamp(timestamp);
        }

        static public Timestamp FromDateTime(DateTime dateTime, Timezone timezone)
        {
            // Reads dateTime as wall-clock time in timezone: seconds past ZeroUTC, truncated,
            // minus the offset. E.g. 32400 seconds past ZeroUTC in KST gives 32400 - 32400 = 0.
            return new Timestamp((Int64)dateTime.Subtract(ZeroUTC).TotalSeconds - timezone.TotalSeconds);
        }

        public DateTime ToDateTime()
        {
            return ToDateTime(DefaultTimezone);
        }

        public DateTime ToDateTime(Timezone timezone)
        {
            // Adds the offset back, inverting FromDateTime, so raw 0 in KST reads as 32400 seconds
            // past ZeroUTC; the Kind stays Utc from ZeroUTC.
            return ZeroUTC.AddSeconds(this.RawValue + timezone.TotalSeconds);
        }

        public Timestamp FloorByDay(Timezone timezone)
        {
            // Date drops the time of day from the zone's local reading, and FromDateTime converts
            // that midnight back, so days start at the zone's boundary.
            return FromDateTime(this.ToDateTime(timezone).Date, timezone);
        }

        public Timestamp FloorByMonth(Timezone timezone)
        {
            var datetime = this.ToDateTime(timezone);
            return FromDateTime(new DateTime(datetime.Year, datetime.Month, /* day = */1), timezone);
        }

        public override string ToString()
        {
            return ToString(DefaultTimezone);
        }

        public string ToString(Timezone timezone)
        {
            var dateTime = ZeroUTC.AddSeconds(this.RawValue + timezone.TotalSeconds);
            return string.Format("{0} {1}", dateTime.ToString(), timezone.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj is Timestamp)
            {
                return this == (Timestamp)obj;
            }

            // For a non-Timestamp obj this falls through to ValueType.Equals, which returns false
            // for another type or null.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Keeps only the low 32 bits; equal timestamps still hash alike.
            return (int)this.RawValue;
        }


        public int CompareTo(Timestamp other)
        {
            return this.RawValue.CompareTo(other.RawValue);
        }

        public bool Equals(Timestamp other)
        {
            return this.RawValue.Equals(other.RawValue);
        }



        static public int Compare(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue.CompareTo(t2.RawValue);
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt64(this.RawValue);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            // Assigning this replaces the whole struct, and the constructor rejects a negative
            // value read from the stream.
            this = new Timestamp(r_.ReadInt64());
        }


        public static Timestamp operator +(Timestamp d, TimeSpan t)
        {
            // The cast drops fractional seconds, e.g. 1.9 seconds adds 1.
            return new Timestamp(d.RawValue + (Int64)t.TotalSeconds);
        }

        public static TimeSpan operator -(Timestamp d1, Timestamp d2)
        {
            // Negative when d2 is later; no range check applies because the result is a TimeSpan.
            return TimeSpan.FromSeconds(d1.RawValue - d2.RawValue);
        }

        public static Timestamp operator -(Timestamp d, TimeSpan t)
        {
            return new Timestamp(d.RawValue - (Int64)t.TotalSeconds);
        }


        // compare operator
        public static bool operator ==(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue == t2.RawValue;
        }

        public static bool operator !=(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue != t2.RawValue;
        }

        public static bool operator <(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue < t2.RawValue;
        }

        public static bool operator >(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue > t2.RawValue;
        }

        public static bool operator <=(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue <= t2.RawValue;
        }

        public static bool operator >=(Timestamp t1, Timestamp t2)
        {
            return t1.RawValue >= t2.RawValue;
        }
    }

    public class Timezone
    {
        /// <summary>
        /// Shared static fields. The constructor truncates an offset to whole seconds.
        /// </summary>
        public static Timezone UTC = new Timezone("UTC", TimeSpan.FromHours(0));
        public static Timezone KST = new Timezone("KST", TimeSpan.FromHours(9));
        public string Name { get; private set; }
        public int TotalSeconds { get; private set; }

        public Timezone(string name, TimeSpan t)
        {
            this.Name = name;
            this.TotalSeconds = (int)t.TotalSeconds;
        }
    }

}
