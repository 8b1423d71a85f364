/*
 * Decides whether a particle system may play under the current effect quality limit. A table maps
 * shader names and particle system names to a quality level, and any name not in the table counts
 * as level 0. A system's level is the larger of its shader's level and its name's level. It passes
 * when that level is at or below QualityLimit, which GraphicsConfigModule overwrites whenever a
 * QualityLimit change is broadcast.
 */
namespace ClientMV
{
    using Melvezo;
    using System.Collections.Generic;
    using UnityEngine;

    public static class EffectQualityLevelRepository
    {
        private static Dictionary<string, int> qualityLevelDB;
        public static int QualityLimit;

        static EffectQualityLevelRepository()
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            dictionary["Shader Forge/ETC/FX_add_Distortion_ring"] = 10;
            dictionary["Shader Forge/ETC/Fx_Gaussianblur"] = 10;
            dictionary["Fx_Duel_SlotResource_Discover"] = 10;
            qualityLevelDB = dictionary;
            QualityLimit = 10;
        }

        private static int CalculateQualityLevelOf(string shaderOrEffectName)
        {
            if (IsNotPerformanceHarmful(shaderOrEffectName))
            {
                return 0;
            }
            return qualityLevelDB[shaderOrEffectName];
        }

        private static int GetQualityLevelOf(ParticleSystem ps)
        {
            Material material = ps.GetComponent<Renderer>().material;
            string name = material.shader.name;
            string shaderOrEffectName = ps.name.RemoveSuffix(" (Instance)").RemoveSuffix("(Clone)");
            int shaderQualityLevel = CalculateQualityLevelOf(name);
            int effectQualityLevel = CalculateQualityLevelOf(shaderOrEffectName);
            // Example: a system whose shader is listed at level 10 gets Max(0, 10) = 10, so it is
            // rejected while QualityLimit is 0 and accepted once it is 10.
            return Mathf.Max(effectQualityLevel, shaderQualityLevel);
        }

        /// <summary>
        /// Only names present in the table count as costly; everything else maps to level 0 and
        /// always passes, since QualityLimit is never set below 0 by the presets.
        /// </summary>
        private static bool IsNotPerformanceHarmful(string shaderOrEffectName) => 
            !qualityLevelDB.ContainsKey(shaderOrEffectName);

        public static bool IsAvailable(ParticleSystem ps) => 
            (GetQualityLevelOf(ps) <= QualityLimit);
    }
}
