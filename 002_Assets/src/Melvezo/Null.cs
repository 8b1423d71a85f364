/*
 * A one-member enum whose only value, Value, is zero.
 */
namespace Melvezo
{
    public enum Null
    {
        Value,
    }
}
