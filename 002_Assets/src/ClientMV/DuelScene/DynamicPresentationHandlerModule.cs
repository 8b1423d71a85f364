/*
 * Module that collects condition handlers in registration order and hands them back either as the
 * whole list or filtered by type.
 */
using System.Collections.Generic;
using Melvezo;

namespace ClientMV.DuelScene
{
    class DynamicPresentationHandlerModule : Module
    {
        private readonly List<BaseConditionHandler> handlers = new List<BaseConditionHandler>();

        public void RegisterHandler(BaseConditionHandler cHandler)
        {
            handlers.Add(cHandler);
        }

        public List<BaseConditionHandler> GetHandlers()
        {
            // Returns the internal list itself, not a copy, so edits by the caller change the
            // module's contents.
            return handlers;
        }

        public List<T> FindHandlers<T>() where T : BaseConditionHandler
        {
            List<T> handlers = new List<T>();

            foreach (var handler in this.handlers)
            {
                // Subclasses of T match too; a handler registered twice appears twice in the
                // result.
                if (handler is T)
                {
                    handlers.Add((T)handler);
                }
            }

            return handlers;
        }
    }
}
