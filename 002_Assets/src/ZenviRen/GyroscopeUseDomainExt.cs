/*
 * Maps a gyroscope use domain to its graphics setting. BattlefieldGyro reads the BattlefieldGyro
 * config, while DefaultGyro and any other value fall back to the general Gyro config.
 */
using ClientMV;

namespace ZenviRen {
    public static class GyroscopeUseDomainExt
    {
        public static bool IsAllowed(this GyroscopeUseDomain domain) {
            switch (domain) {
                case GyroscopeUseDomain.DefaultGyro:
                default:
                    return GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.Gyro).GetValueBool();
                case GyroscopeUseDomain.BattlefieldGyro:
                    return GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BattlefieldGyro).GetValueBool();
            }
        }
    }
}
