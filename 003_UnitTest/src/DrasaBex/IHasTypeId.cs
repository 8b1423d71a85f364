/*
 * Contract for types that report a type id of type T.
 */
namespace DrasaBex
{
    public interface IHasTypeId<T>
    {
        T GetTypeId();
    }
}
