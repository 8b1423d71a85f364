/*
 * Static helpers that reach GraphicsConfigModule only through messages, so callers never hold a
 * reference to it. Reads send a GraphicsConfigQuery, and writes dispatch a
 * GraphicsConfigSetMessage that the module stores and then broadcasts. Outside play mode, or when
 * a query fails, a read yields an empty ConfigValue instead of null. The extension methods turn a
 * ConfigValue's text into a float, int, bool or QualityOption, and each falls back to a fixed
 * default on text it cannot parse.
 */
namespace ClientMV
{
    using Melvezo;
    using System;
    using UnityEngine;

    public static class GraphicsConfig
    {
        /// <summary>
        /// Outside play mode no query is sent and an empty value comes back, which the parse
        /// helpers below turn into their defaults; GetValueQualityOption then gives HighQuality.
        /// </summary>
        public static GraphicsConfigModule.ConfigValue GetConfigValue(GraphicsConfigModule.ConfigType configType)
        {
            if (!Application.isPlaying)
            {
                return new GraphicsConfigModule.ConfigValue(string.Empty);
            }
            return QueryAndGetValue(configType);
        }

        public static bool GraphicsConfigModuleEnabled() => 
            (GameSystem.FindModule<GraphicsConfigModule>() != null);

        private static GraphicsConfigModule.ConfigValue QueryAndGetValue(GraphicsConfigModule.ConfigType configType)
        {
            GraphicsConfigModule.GraphicsConfigQuery query = new GraphicsConfigModule.GraphicsConfigQuery {
                ConfigType = configType
            };
            // A failed query, such as one for a type the module has no entry for, is logged and
            // turned into an empty value so callers never get null here.
            if (!query.Query())
            {
                Debug.LogWarning("GetGraphicsConfig Query Failed");
                return new GraphicsConfigModule.ConfigValue(string.Empty);
            }
            return query.ConfigValue;
        }

        /// <summary>
        /// Nothing is stored here; the module handles the message, stores the value and broadcasts
        /// the change.
        /// </summary>
        public static void SetConfigValue(GraphicsConfigModule.ConfigType configType, string configValue)
        {
            new GraphicsConfigModule.GraphicsConfigSetMessage { 
                ConfigType = configType,
                ConfigValue = new GraphicsConfigModule.ConfigValue(configValue)
            }.Dispatch();
        }

        public static void SetConfigValue(GraphicsConfigModule.ConfigType configType, GraphicsConfigModule.ConfigValue configValue)
        {
            new GraphicsConfigModule.GraphicsConfigSetMessage { 
                ConfigType = configType,
                ConfigValue = configValue
            }.Dispatch();
        }

        /// <summary>
        /// Each of these properties sends a fresh query on every read. Below and Above compare the
        /// enum's numbers (Low -10, Normal 0, High 10), so BelowNormalQuality is true for both Low
        /// and Normal, and AboveNormalQuality only for High.
        /// </summary>
        public static bool IsNormalQuality =>
            (GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() == GraphicsConfigModule.QualityOption.NormalQuality);

        public static bool IsLowQuality =>
            (GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() == GraphicsConfigModule.QualityOption.LowQuality);

        public static bool IsHighQuality =>
            (GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() == GraphicsConfigModule.QualityOption.HighQuality);

        public static bool BelowNormalQuality =>
            (GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() <= GraphicsConfigModule.QualityOption.NormalQuality);

        public static bool AboveNormalQuality =>
            (GetConfigValue(GraphicsConfigModule.ConfigType.Quality).GetValueQualityOption() > GraphicsConfigModule.QualityOption.NormalQuality);
    }

    public static class GraphicsConfigValueExtMethod
    {
        /// <summary>
        /// Falls back to 1 on null or unparsable text; for example "0.1" gives 0.1 and an empty
        /// value gives 1.
        /// </summary>
        public static float GetValueFloat(this GraphicsConfigModule.ConfigValue configValue)
        {
            if (configValue == null)
            {
                return 1f;
            }
            float result = 1f;
            if (float.TryParse(configValue.Value, out result))
            {
                return result;
            }
            return 1f;
        }

        /// <summary>
        /// Falls back to 0; "10" gives 10, but "1.0" fails integer parsing and also gives 0.
        /// </summary>
        public static int GetValueInt(this GraphicsConfigModule.ConfigValue configValue)
        {
            if (configValue == null)
            {
                return 0;
            }
            int result = 0;
            if (int.TryParse(configValue.Value, out result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Falls back to true; bool.TryParse accepts the "True" and "False" text that
        /// bool.ToString() produces, which is what the module stores.
        /// </summary>
        public static bool GetValueBool(this GraphicsConfigModule.ConfigValue configValue)
        {
            if (configValue == null)
            {
                return true;
            }
            bool result = true;
            if (bool.TryParse(configValue.Value, out result))
            {
                return result;
            }
            return true;
        }

        /// <summary>
        /// Unlike the helpers above there is no null check: a null configValue throws inside the
        /// try and is caught, so it also yields HighQuality. Enum.Parse accepts numeric text as
        /// well, so "-10" yields LowQuality, and an undefined number such as "5" is returned
        /// without error.
        /// </summary>
        public static GraphicsConfigModule.QualityOption GetValueQualityOption(this GraphicsConfigModule.ConfigValue configValue)
        {
            GraphicsConfigModule.QualityOption option;
            try
            {
                option = (GraphicsConfigModule.QualityOption) Enum.Parse(typeof(GraphicsConfigModule.QualityOption), configValue.Value);
            }
            catch
            {
                return GraphicsConfigModule.QualityOption.HighQuality;
            }
            return option;
        }
    }
}
