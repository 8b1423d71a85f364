/*
 * A day number counted from Timestamp's zero, where each day starts at KST midnight rather than
 * UTC midnight. FromTimestamp adds the KST offset and divides by seconds per day. ToTimestamp
 * multiplies back and subtracts the offset, giving the UTC instant of that KST midnight. Ordering,
 * equality, hashing and binary serialization all use the raw int, and a negative raw value is
 * rejected.
 */
using System;
using DrasaBex;

namespace EvtaRel
{
    [Newtonsoft.Json.JsonConverter(typeof(CustomStructFieldConverter<EpochDate, int>))]
    public struct EpochDate : ICustomFieldType<int>, ISerializable, IDeserializable, IComparable<EpochDate>, IEquatable<EpochDate>
    {
        static readonly int RawMinValue = 0;

        /// <summary>
        /// 86400, so a Timestamp raw value is in seconds.
        /// </summary>
        static readonly long TimestampRawValuePerDay = (long)TimeSpan.FromDays(1).TotalSeconds;

        public static readonly Timezone DateBorderTimezone = Timezone.KST;

        public static readonly TimeSpan DateBorderDiffToUTC = TimeSpan.FromSeconds(DateBorderTimezone.TotalSeconds);

        readonly int rawValue;

        EpochDate(int rawValue)
        {
            // A negative value throws ArgumentOutOfRangeException. This applies to FromRawValue
            // and to deserialized data alike.
            if (rawValue < RawMinValue)
                throw new ArgumentOutOfRangeException();

            this.rawValue = rawValue;
        }

        public int RawValue => rawValue;

        public static EpochDate FromRawValue(int rawValue)
        {
            return new EpochDate(rawValue);
        }

        public static EpochDate FromTimestamp(Timestamp timestamp)
        {
            // With the KST offset of 32400 s, a raw value of 54000 (15:00 UTC) becomes 86400,
            // which is day 1. Integer division maps every second of one KST day to the same
            // number.
            int day = (int)((timestamp + DateBorderDiffToUTC).RawValue / TimestampRawValuePerDay);
            return new EpochDate(day);
        }

        public Timestamp ToTimestamp()
        {
            // Day 1 gives 86400 − 32400 = 54000, which is 15:00 UTC on the previous UTC date.
            return Timestamp.FromRawValue(RawValue * TimestampRawValuePerDay) - DateBorderDiffToUTC;
        }

        void ISerializable.Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt32(RawValue);
        }

        void IDeserializable.Deserialize(BinaryReaderForCpp r_)
        {
            // Replaces the whole struct through the constructor, so the range check also applies
            // to data read back.
            this = new EpochDate(r_.ReadInt32());
        }

        int IComparable<EpochDate>.CompareTo(EpochDate other)
        {
            return this.RawValue.CompareTo(other.RawValue);
        }

        bool IEquatable<EpochDate>.Equals(EpochDate other)
        {
            return this.RawValue.Equals(other.RawValue);
        }

        public override bool Equals(object obj)
        {
            if (obj is EpochDate)
                return (this as IEquatable<EpochDate>).Equals((EpochDate)obj);
            // For any other type, this falls back to ValueType.Equals, which returns false for
            // null or a different type.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return this.RawValue.GetHashCode();
        }

        public override string ToString()
        {
            // Formats the KST calendar date as a short date string in the current culture.
            return ToTimestamp().ToDateTime(DateBorderTimezone).ToShortDateString();
        }

        public static bool operator ==(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue == t2.RawValue;
        }

        public static bool operator !=(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue != t2.RawValue;
        }

        public static bool operator <(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue < t2.RawValue;
        }

        public static bool operator >(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue > t2.RawValue;
        }

        public static bool operator <=(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue <= t2.RawValue;
        }

        public static bool operator >=(EpochDate t1, EpochDate t2)
        {
            return t1.RawValue >= t2.RawValue;
        }
    }
}
