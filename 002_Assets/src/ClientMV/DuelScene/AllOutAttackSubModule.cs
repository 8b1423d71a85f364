/*
 * Base for all-out-attack sub-modules; it pairs registration with GameSystem with the OnRegistered
 * and OnUnregistering hooks.
 */
using Melvezo;

namespace ClientMV.DuelScene
{
    public class AllOutAttackSubModule
    {
        [Injection]
        protected AllOutAttackOptionModule optionModule;

        private bool isRegistered = false;

        public AllOutAttackSubModule() { }

        public void RegisterSelf()
        {
            // Does nothing before GameSystem is initialized or when already registered, so
            // repeated calls have no effect and an early call can be retried later.
            if (GameSystem.IsInitialized && !isRegistered)
            {
                GameSystem.RegisterObject(this);
                OnRegistered();
                isRegistered = true;
            }
        }
        public void UnregisterSelf()
        {
            if (GameSystem.IsInitialized && isRegistered)
            {
                OnUnregistering();
                GameSystem.UnregisterObject(this);
                isRegistered = false;
            }
        }

        protected virtual void OnRegistered() { }
        protected virtual void OnUnregistering() { }
    }
}
