/*
 * Sequence placement for a tween: append after the last step, or join it.
 */
namespace ClientMV.UI.StateSelector
{
    internal enum SeqType
    {
        Append,
        Join,
    }
}
