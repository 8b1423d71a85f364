/*
 * Defines the full-table snapshot sent for a resync: one entry per table with its document and
 * type id, and one record per row with id, optional key and field values. Each Serialize writes
 * fields in the order its Deserialize reads them.
 */
using System.Collections.Generic;

namespace DrasaBex
{
    public class DocumentRowResync : ISerializable, IDeserializable
    {
        public long RowId;
        public string Key;
        public object[] Fields;

        public DocumentRowResync()
        {
        }

        public DocumentRowResync(BinaryReaderForCpp r)
        {
            Deserialize(r);
        }

        public void Serialize(BinaryWriterForCpp w)
        {
            w.WriteInt64(RowId);

            // A boolean presence flag comes first, so a null key is written as false with no
            // string and reads back as null.
            if (Key != null)
            {
                w.WriteBool(true);
                w.WriteString(Key);
            }
            else
            {
                w.WriteBool(false);
            }

            w.WriteFieldList(Fields);
        }

        public void Deserialize(BinaryReaderForCpp r)
        {
            this.RowId = r.ReadInt64();

            if (r.ReadBool())
            {
                this.Key = r.ReadString();
            }
            else
            {
                this.Key = null;
            }

            this.Fields = r.ReadFieldList();
        }
    }

    public class DocumentTableResync : ISerializable, IDeserializable
    {
        public long DocId;
        public int TableTypeId;
        public List<DocumentRowResync> Rows;

        public DocumentTableResync()
        {
        }

        public DocumentTableResync(BinaryReaderForCpp r)
        {
            Deserialize(r);
        }

        public void Serialize(BinaryWriterForCpp w)
        {
            w.WriteInt64(DocId);
            // Order is DocId as Int64, TableTypeId as Int32, then the row list.
            w.WriteInt32(TableTypeId);

            w.WriteSerializableList(Rows);
        }

        public void Deserialize(BinaryReaderForCpp r)
        {
            this.DocId = r.ReadInt64();
            this.TableTypeId = r.ReadInt32();

            this.Rows = r.ReadDeserializableList<DocumentRowResync>();
        }
    }
}
