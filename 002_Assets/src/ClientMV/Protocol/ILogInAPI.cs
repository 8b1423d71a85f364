/*
 * Connection contract that sends a typed request by category and method name. It either blocks for
 * a class-typed response or reports through a success callback or a LogicError callback.
 */
using System;
using Silvervine.Core.NET;

namespace ClientMV.Protocol
{
  public delegate void InboxMessageCallback(InboxMsg msg);

  public interface ISilvervineConnection
  {
    ResType Send<ReqType, ResType>(string category, string method, ReqType arg)
      where ResType : class;

    void SendAsync<ReqType, ResType>(string category, string method, ReqType arg, Action<ResType> callback,
      Action<LogicError> errorCallback) where ResType : class;
  }
}
