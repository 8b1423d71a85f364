/*
 * Invoke variants that pass the untyped argToCast together with one or two typed arguments, each
 * available as an action or as a function returning TRet, and all built on the same Setup base.
 */
namespace Melvezo
{
    #region =====Calling With Targetted=====
    /// <summary>
    /// In this set argToCast always comes first, ahead of the typed arguments; the Rear set places
    /// it last.
    /// </summary>
    public interface IFrontArgCastedAction<TArg1> : IArgCastedActionBase
    {
        void Invoke(object argToCast, TArg1 arg1);
    }

    public interface IFrontArgCastedFunc<TArg1, TRet> : IArgCastedActionBase
    {
        TRet Invoke(object argToCast, TArg1 arg1);
    }

    public interface IFrontArgCastedAction<TArg1, TArg2> : IArgCastedActionBase
    {
        void Invoke(object argToCast, TArg1 arg1, TArg2 arg2);
    }

    public interface IFrontArgCastedFunc<TArg1, TArg2, TRet> : IArgCastedActionBase
    {
        TRet Invoke(object argToCast, TArg1 arg1, TArg2 arg2);
    }
    #endregion
}
