/*
 * Maps a battlefield effect type to the two prefab resource paths that BattlefieldEffect spawns,
 * one for the front layer and one for the background. Both paths are chosen once, in the
 * constructor, and cannot change afterwards.
 */
namespace ClientMV.DuelScene
{
    internal class BattlefieldEffectPrefabPath
    {
        private BattlefieldEffectType effectType;

        public BattlefieldEffectPrefabPath(BattlefieldEffectType effectType)
        {
            this.effectType = effectType;

            Initialize();
        }

        public string FrontEffectPrefabPath { get; private set; }
        public string BackgroundEffectPrefabPath { get; private set; }

        private void Initialize()
        {
            switch (effectType)
            {
                case BattlefieldEffectType.FlameGround:
                    FrontEffectPrefabPath = "Prefabs/FX/Fx_Duel_ETC_FlameDust";
                    BackgroundEffectPrefabPath = "Prefabs/FX/Fx_Duel_ETC_FlameGround";
                    break;
                case BattlefieldEffectType.FrozenGround:
                    FrontEffectPrefabPath = "Prefabs/FX/Fx_Duel_ETC_blizzard";
                    BackgroundEffectPrefabPath = "Prefabs/FX/Fx_Duel_ETC_IceGround";
                    break;
                // Any other type, None included, gets empty strings, which BattlefieldEffect
                // treats as nothing to spawn.
                default:
                    FrontEffectPrefabPath = string.Empty;
                    BackgroundEffectPrefabPath = string.Empty;
                    break;
            }
        }

    }

}
