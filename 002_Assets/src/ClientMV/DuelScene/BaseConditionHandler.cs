/*
 * Keeps a reference to a caller-supplied handler list and registers with GameSystem on
 * construction; Destroy removes the handler from that list and unregisters it.
 */
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BaseConditionHandler
    {
        private List<BaseConditionHandler> conditionHandlers;

        protected BaseConditionHandler(List<BaseConditionHandler> conditionHandlers)
        {
            this.conditionHandlers = conditionHandlers;
            GameSystem.RegisterObject(this);
        }

        public void Destroy()
        {
            conditionHandlers.Remove(this);
            GameSystem.UnregisterObject(this);

            // The subclass hook runs last, after the handler is already out of the list and
            // unregistered.
            OnDestroy();
        }

        public virtual void OnDestroy()
        {
        }
    }
}
