/*
 * Exception whose message names the handler that could not be found.
 */
using System;

namespace DrasaBex
{
    public class HandlerNotFoundException : Exception
    {
        public HandlerNotFoundException(string handlerName)
            : base(string.Format("Handler not found: {0}", handlerName))
        {
        }
    }
}
