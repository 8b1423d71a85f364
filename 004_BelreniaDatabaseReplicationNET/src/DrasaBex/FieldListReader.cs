/*
 * Reads positional field values from an object array while a row is built, converting them to the
 * requested type. An index past the end of the array, or a null read through an OrDefault method,
 * counts as a missing value and sets Migrated, which stays true for the rest of this reader;
 * OrThrow methods throw FieldListReaderException for a missing value.
 */
using System;

namespace DrasaBex
{
    public class FieldListReader
    {
        public bool Migrated { get; private set; }

        private object[] ja;

        public FieldListReader(object[] ja)
        {
            this.ja = ja;
        }


        public T? GetNullableStruct<T>(int idx)
            where T : struct
        {
            if (0 <= idx && idx < ja.Length)
            {
                var obj = ja[idx];

                // Example: a boxed long 7 read as int becomes int 7, and a long 3 read as double
                // becomes 3.0; other type mismatches fail at the unboxing cast.
                if (typeof(T) == typeof(int) && obj is long)
                {
                    // 혹시 테이블자동변환으로 정수형 변환되었을 경우에 대처.
                    obj = (int)(long)obj;
                }
                else if(typeof(T) == typeof(double) && obj is long)
                {
                    // 혹시 테이블자동변환으로 실수형 변환되었을 경우에 대처.
                    obj = (double)(long)obj;
                }

                // A null element returns null here without setting Migrated.
                return (T?)obj;
            }
            else
            {
                Migrated = true;
                return default(T?);
            }
        }

        public T GetStructOrDefault<T>(int idx, T defaultValue) where T : struct
        {
            var v = GetNullableStruct<T>(idx);

            if(v.HasValue)
            {
                return v.Value;
            }
            else
            {
                // Also reached for a present but null element, so Migrated marks defaulted nulls
                // as well as absent fields.
                Migrated = true;
                return defaultValue;
            }
        }

        public T GetStructOrThrow<T>(int idx) where T : struct
        {
            var v = GetNullableStruct<T>(idx);

            if (v.HasValue)
            {
                return v.Value;
            }
            else
            {
                throw new FieldListReaderException(idx);
            }
        }

        public T GetNullableClass<T>(int idx)
            where T : class
        {
            if(0 <= idx && idx < ja.Length)
            {
                // A non-null element of another type throws InvalidCastException.
                return (T)ja[idx];
            }
            else
            {
                Migrated = true;
                return default(T);
            }
        }

        public T GetClassOrDefault<T>(int idx, T defaultValue) where T : class
        {
            var v = GetNullableClass<T>(idx);

            if(v != null)
            {
                return v;
            }
            else
            {
                Migrated = true;
                return defaultValue;
            }
        }

        public T GetClassOrThrow<T>(int idx) where T : class
        {
            var v = GetNullableClass<T>(idx);

            if (v != null)
            {
                return v;
            }
            else
            {
                throw new FieldListReaderException(idx);
            }
        }
    }

    public class FieldListReaderException : Exception
    {
        /// <summary>
        /// Tells the caller which field was missing or null.
        /// </summary>
        public int Index;

        public FieldListReaderException(int idx)
            : base("값이 있어야 하는데 없습니다: idx=" + idx)
        {
            this.Index = idx;
        }
    }
}
