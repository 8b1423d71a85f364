/*
 * Compares a client row with a resynced row, and reads and writes the binary forms of lists and of
 * row field values. Lists go out as an Int32 count followed by each element; each field goes out
 * as a one-byte type tag followed by its value, and the read methods expect exactly that layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrasaBex
{
    static class DatabaseReplicationUtility
    {
        public static bool AreEqual(IRow row, DocumentRowResync rr)
        {
            {
                if (rr.RowId != row.RowId)
                    return false;
            }

            {
                // Keys are strings, so this compares their text; two null keys count as equal.
                if (rr.Key != row.Key_INTERNAL)
                    return false;
            }

            // Fields are compared by position, so the exported list must use the same order as the
            // resync field list.
            var a = row.ExportFieldList_INTERNAL();
            {
                if (rr.Fields.Length != a.Length)
                    return false;
            }

            // Equals on boxed values also compares type: an int 5 and a long 5 count as different,
            // so such a row is treated as changed.
            for(var i = 0; i < rr.Fields.Length; ++i)
            {
                var v1 = rr.Fields[i];
                var v2 = a[i];

                var n1 = (v1 == null);
                var n2 = (v2 == null);

                if(n1 && n2)
                {
                    // (null, null)
                }
                else if(n1 || n2)
                {
                    // (null, v2), (v1, null)
                    return false;
                }
                else if(!v1.Equals(v2))
                {
                    return false;
                }
            }

            return true;
        }

        public static void WriteSerializableList<T>(this BinaryWriterForCpp w, IList<T> list)
            where T : ISerializable
        {
            // The count goes first so the reader knows how many elements follow.
            w.WriteInt32(list.Count);
            foreach(var e in list)
            {
                e.Serialize(w);
            }
        }

        public static List<T> ReadDeserializableList<T>(this BinaryReaderForCpp r)
            where T : IDeserializable, new()
        {
            // A negative count throws before any element is built; zero yields an empty list.
            var count = ReadElementCount(r);

            var result = new List<T>();
            for(int i = 0; i < count; ++i)
            {
                var item = new T();
                item.Deserialize(r);
                result.Add(item);
            }

            return result;
        }


        public static void WriteFieldList(this BinaryWriterForCpp w, object[] fields)
        {
            w.WriteInt32(fields.Length);
            foreach(var v in fields)
            {
                WriteField(w, v);
            }
        }

        public static object[] ReadFieldList(this BinaryReaderForCpp r)
        {
            var count = ReadElementCount(r);

            var result = new List<object>();
            for (int i = 0; i < count; ++i)
            {
                result.Add(ReadField(r));
            }

            return result.ToArray();
        }

        private static int ReadElementCount(BinaryReaderForCpp r)
        {
            var count = r.ReadInt32();
            if (count < 0)
            {
                throw new ArgumentException("목록 길이가 올바르지 않습니다. 스트림이 깨진 것 같습니다 - " + count);
            }
            return count;
        }


        /// <summary>
        /// Member order sets the tag values written to the stream (Null is 0 up to Double at 5), so
        /// reordering or inserting members changes the format.
        /// </summary>
        enum FieldType
        {
            Null, 
            Int, 
            Long, 
            String, 
            Bool, 
            Double, 
        }

        public static void WriteField(this BinaryWriterForCpp w, object v)
        {
            // Types are tested in this order; any other type, such as float or short, throws
            // ArgumentException.
            if(v == null)
            {
                w.WriteByte((byte)FieldType.Null);
            }
            else if(v is int)
            {
                w.WriteByte((byte)FieldType.Int);
                w.WriteInt32((int)v);
            }
            else if (v is long)
            {
                w.WriteByte((byte)FieldType.Long);
                w.WriteInt64((long)v);
            }
            else if (v is string)
            {
                w.WriteByte((byte)FieldType.String);
                w.WriteString((string)v);
            }
            else if (v is bool)
            {
                w.WriteByte((byte)FieldType.Bool);
                w.WriteBool((bool)v);
            }
            else if (v is double)
            {
                w.WriteByte((byte)FieldType.Double);
                w.WriteDouble((double)v);
            }
            else
            {
                throw new ArgumentException("RowPatch가 시리얼라이즈할 수 없는 타입입니다 - " + v.GetType().ToString());
            }
        }

        public static object ReadField(this BinaryReaderForCpp r)
        {
            // The tag byte is cast straight to the enum, so an out-of-range byte reaches the
            // default case and throws.
            var ft = (FieldType)r.ReadByte();

            switch (ft)
            {
                case FieldType.Null:
                    return null;

                case FieldType.Int:
                    return r.ReadInt32();

                case FieldType.Long:
                    return r.ReadInt64();

                case FieldType.String:
                    return r.ReadString();

                case FieldType.Bool:
                    return r.ReadBool();

                case FieldType.Double:
                    return r.ReadDouble();

                default:
                    throw new ArgumentException("RowPatch가 모르는 타입입니다. 스트림이 깨진 것 같습니다 - " + (int)ft);
            }
        }
    }
}
