/*
 * Contract for types that fill themselves from a BinaryReaderForCpp.
 */
namespace DrasaBex
{
    public interface IDeserializable
    {
        void Deserialize(BinaryReaderForCpp r_);
    }
}
