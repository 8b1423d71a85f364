/*
 * Module contract: callbacks on register and unregister, plus three update hooks.
 */
namespace Melvezo
{
    public interface IModule
    {
        void OnRegistered();
        void OnUnregistering();

        void Update();
        void FixedUpdate();
        void LastUpdate();
    }

    /// <summary>
    /// ModulePriority has the same values as HandlerPriority: steps of 1000 up to VeryLate at 5000,
    /// then Last at 10000.
    /// </summary>
    public enum ModulePriority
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
