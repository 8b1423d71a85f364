/*
 * Reads one all-out-attack option from the registered option module, and returns the caller's
 * default when GameSystem is not initialized or the module is not found.
 */
namespace ClientMV.DuelScene
{
    using Melvezo;

    public static class AllOutAttackOption
    {
        public static bool GetOption(BattlelineAttackType optionType, bool defaultValue)
        {
            var optionModule = GetOptionModule();
            if (optionModule != null)
            {
                // Once the module exists, its stored value is used and defaultValue is ignored.
                bool option = optionModule.GetOption(optionType);
                return option;
            }

            return defaultValue;
        }

        private static AllOutAttackOptionModule GetOptionModule()
        {
            if (GameSystem.IsInitialized)
            {
                var module = GameSystem.FindModule<AllOutAttackOptionModule>();
                return module;
            }

            return null;
        }
    }
}
