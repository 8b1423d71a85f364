/*
 * Dispatch kinds: Dispatch is zero and is also Default, while Request and Reply are single bits.
 */
namespace Melvezo
{
    public enum DispatchKind
    {
        Dispatch    = 0,
        Request     = 1 << 0,
        Reply       = 1 << 1,

        Default   = Dispatch,
    }

    /// <summary>
    /// An agent reports whether it is valid, exposes its raw object, name and id, tests a message
    /// with IsHandleable and delivers one with Dispatch.
    /// </summary>
    public interface IDispatchAgent
    {
        bool IsValid { get; }
        object Raw { get; }
        string Name { get; }
        IdKey Id { get; }

        bool IsHandleable(MessageCore msg, object filter);
        bool Dispatch(MessageBase msg, object filter);
    }
}
