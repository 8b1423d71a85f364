/*
 * Contracts for wrappers that receive a method through Setup as a plain object, report its
 * DelegateType and whether setup is done, then Invoke it with one untyped argument, returning
 * nothing or a TRet.
 */
using System;


namespace Melvezo
{
    #region =====Calling With MessageBase=====
    public interface IArgCastedActionBase
    {
        Type DelegateType { get; }
        bool IsSetuped { get; }

        void Setup(object method);
    }

    public interface IArgCastedAction : IArgCastedActionBase
    {
        void Invoke(object argToCast);
    }

    public interface IArgCastedFunc<TRet> : IArgCastedActionBase
    {
        TRet Invoke(object argToCast);
    }
    #endregion
}
