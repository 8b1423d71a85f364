/*
 * Contract for types that write themselves to a BinaryWriterForCpp.
 */
namespace DrasaBex
{
    public interface ISerializable
    {
        void Serialize(BinaryWriterForCpp w_);
    }
}
