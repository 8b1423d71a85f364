namespace DrasaBex
{
    public class DocumentRowPatch : ISerializable, IDeserializable
    {
        // 'A' (행 추가), 'U' (행 갱신), 'D' (행 삭제).
        public char patchType;

        // 패치 대상 행의 테이블 타입 고유번호.
        public int typeId;

        // 패치 대상 행의 RowId.
        public long rowId;

        // 패치 대상 행의 Key (없으면 null).
        public string key;

        // 패치 대상 행의 필드 목록.
        public object[] fields;

        public DocumentRowPatch()
        {
        }

        public DocumentRowPatch(BinaryReaderForCpp r)
        {
            Deserialize(r);
        }

        public void Serialize(BinaryWriterForCpp w)
        {
            // The patch type is written as one byte, so only characters below 256 round-trip.
            w.WriteByte((byte)patchType);
            w.WriteInt32(typeId);
            w.WriteInt64(rowId);

            // Only Add carries the key. Update keeps the client's existing key, and Delete sends
            // the row id alone.
            if (patchType == 'A') // Add
            {
                w.WriteBool(key != null);
                if (key != null)
                {
                    w.WriteString(key);
                }
            }

            if (patchType == 'A' || patchType == 'U') // Add or Update
            {
                w.WriteFieldList(fields);
            }
        }

        public void Deserialize(BinaryReaderForCpp r)
        {
            // Must mirror Serialize exactly, or later fields are read from the wrong offsets.
            patchType = (char)r.ReadByte();
            typeId = r.ReadInt32();
            rowId = r.ReadInt64();

            if (patchType == 'A') // Add
            {
                // key is not reset when the flag is false or the patch is not Add. A fresh
                // instance starts with key null.
                if (r.ReadBool())
                {
                    key = r.ReadString();
                }
            }

            if (patchType == 'A' || patchType == 'U') // Add or Update
            {
                fields = r.ReadFieldList();
            }
        }
    }
}
