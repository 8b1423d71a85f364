/*
 * The mirror of the Front set: one or two typed arguments come first and the untyped argToCast
 * last, as actions or as functions returning TRet.
 */
namespace Melvezo
{
    #region =====Calling With Targetted=====
    public interface IRearArgCastedAction<TArg1> : IArgCastedActionBase
    {
        void Invoke(TArg1 arg1, object argToCast);
    }

    public interface IRearArgCastedFunc<TArg1, TRet> : IArgCastedActionBase
    {
        TRet Invoke(TArg1 arg1, object argToCast);
    }

    /// <summary>
    /// Only the position of argToCast differs from the Front interfaces, so an implementation
    /// written for one set does not satisfy the other.
    /// </summary>
    public interface IRearArgCastedAction<TArg1, TArg2> : IArgCastedActionBase
    {
        void Invoke(TArg1 arg1, TArg2 arg2, object argToCast);
    }

    public interface IRearArgCastedFunc<TArg1, TArg2, TRet> : IArgCastedActionBase
    {
        TRet Invoke(TArg1 arg1, TArg2 arg2, object argToCast);
    }
    #endregion
}
