/*
 * Carries the row patches for one document and serializes them as an Int64 document id followed by
 * the row patch list; Deserialize reads the same fields in the same order.
 */
using System.Collections.Generic;

namespace DrasaBex
{
    public class DocumentPatch : ISerializable, IDeserializable
    {
        public long docId;
        public List<DocumentRowPatch> rowPatches;

        public DocumentPatch()
        {
            // Starts with docId -1 and no row patch list until Deserialize or the caller fills
            // them.
            docId = -1;
        }

        public DocumentPatch(long docId, List<DocumentRowPatch> rowPatches)
        {
            this.docId = docId;
            this.rowPatches = rowPatches;
        }

        public DocumentPatch(BinaryReaderForCpp r)
        {
            Deserialize(r);
        }

        public void Serialize(BinaryWriterForCpp w)
        {
            w.WriteInt64(docId);
            w.WriteSerializableList(rowPatches);
        }

        public void Deserialize(BinaryReaderForCpp r)
        {
            docId = r.ReadInt64();
            rowPatches = r.ReadDeserializableList<DocumentRowPatch>();
        }
    }
}
