/*
 * A group of handlers for one Type: Setup binds it to a HandlerPool, delegates are registered,
 * checked and listed per filter with a HandlerDesc, and Handle takes a receiver and a message and
 * returns a HandleResult.
 */
using System;
using System.Collections.Generic;


namespace Melvezo
{
    public interface IHandlerGroup
    {
        Type Type { get; }

        List<object> Filters { get; }

        void Setup(HandlerPool pool);
        HandleResult Handle(object receiver, MessageCore msg);
        bool Register(Delegate dg, object filter, HandlerDesc desc);
        bool IsRegistered(Delegate dg, object filter, HandlerDesc desc);
        /// <summary>
        /// Unregister takes a DelegateInfo, while Register and IsRegistered take the raw Delegate.
        /// </summary>
        bool Unregister(DelegateInfo dgInfo, object filter, HandlerDesc desc);
        bool UnregisterAllByFilter(object filter);
        List<HandlerBase> GetHandlerList(object filter);
    }
}
