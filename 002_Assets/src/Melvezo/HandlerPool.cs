/*
 * Handler enums: two filter kinds, a forward policy whose Default is AlwaysForward, and handler
 * priorities.
 */
namespace Melvezo
{
    public enum Filter
    {
        This,
        Override,
    }

    public enum ForwardPolicy
    {
        AlwaysForward,
        ForwardIfNotHandled,

        Default = AlwaysForward,
    }

    /// <summary>
    /// Priorities are spaced 1000 apart up to VeryLate at 5000, and Last jumps to 10000, which
    /// leaves room for values in between.
    /// </summary>
    public enum HandlerPriority
    {
        Initial     = 0,
        VeryEarly   = 1000,
        Early       = 2000,
        Default     = 3000,
        Late        = 4000,
        VeryLate    = 5000, 
        Last        = 10000,
    }
}
