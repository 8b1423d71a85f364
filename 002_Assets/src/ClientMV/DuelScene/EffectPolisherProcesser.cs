/*
 * Scales down the particle effects under this object according to the graphics settings and can
 * undo that scaling. Awake snapshots the original state of each active child particle system,
 * applies the current settings once, and registers the component so its handler receives
 * configuration broadcasts. When the effect polishing switch changes, the handler restores the
 * snapshot before processing again, because the scaling works on current values and would
 * otherwise compound.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class EffectPolisherProcesser : MonoBehaviour
    {
        /// <summary>
        /// Holds one entry per particle system at the same index, filled in Awake before anything
        /// is changed.
        /// </summary>
        private OriginalProperty[] prevEffectProperties;

        private float emissionRateMultiplier = 1f;

        private ParticleSystem[] particleSystems;

        private float burstMultiplier = 1f;

        private void Awake()
        {
            // Passing false leaves out inactive children, so systems that are inactive at Awake
            // are never scaled or restored.
            particleSystems = base.gameObject.GetComponentsInChildren<ParticleSystem>(false);
            prevEffectProperties = new OriginalProperty[particleSystems.Length];
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];
                ParticleSystem.EmissionModule emission = particleSystem.emission;
                prevEffectProperties[i].ActiveState = particleSystem.GetActiveSelf();
                prevEffectProperties[i].MaxParticles = particleSystem.main.maxParticles;
                prevEffectProperties[i].EmissionRate = emission.rateOverTime.constant;
                prevEffectProperties[i].Bursts = new ParticleSystem.Burst[emission.burstCount];
                emission.GetBursts(prevEffectProperties[i].Bursts);
            }
            // The snapshot loop has to finish first, since Process changes the values it records.
            Process();
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        /// <summary>
        /// Does nothing while effect polishing is off. When it is on, it reads the emission and
        /// burst multipliers, deactivates systems the quality level does not allow, then scales
        /// emission.
        /// </summary>
        public void Process()
        {
            bool valueBool = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.EffectPolishing).GetValueBool();
            if (valueBool)
            {
                emissionRateMultiplier = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.EmissionRate).GetValueFloat();
                burstMultiplier = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BurstRate).GetValueFloat();
                PolishShaders();
                PolishEmissions(emissionRateMultiplier, burstMultiplier);
            }
        }

        private void PolishEmissions(float emissionRateMultiplier, float burstMultiplier)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];
                ParticleSystem.EmissionModule emission = particleSystem.emission;
                if (emission.enabled)
                {
                    ParticleSystem.MinMaxCurve rateOverTime = emission.rateOverTime;
                    rateOverTime.constant *= emissionRateMultiplier;
                    ParticleSystem.Burst[] bursts = new ParticleSystem.Burst[emission.burstCount];
                    emission.GetBursts(bursts);
                    for (int j = 0; j < bursts.Length; j++)
                    {
                        if (prevEffectProperties[i].Bursts[j].maxCount != 0)
                        {
                            // Counts are clamped to at least 1 and truncated to short. Example:
                            // with multiplier 0.5, maxCount 5 becomes 2, and 1 stays 1 rather than
                            // dropping to 0. Bursts whose original maxCount was 0 are left alone.
                            bursts[j].minCount = (short)Mathf.Max(1f, bursts[j].minCount * burstMultiplier);
                            bursts[j].maxCount = (short)Mathf.Max(1f, bursts[j].maxCount * burstMultiplier);
                        }
                    }
                    emission.SetBursts(bursts);
                    emission.rateOverTime = rateOverTime;
                }
                ParticleSystem.MainModule main = particleSystem.main;
                // maxParticles is scaled by the burst multiplier, not the emission rate
                // multiplier, with the same floor of 1; systems originally capped at 0 stay
                // unchanged.
                if (prevEffectProperties[i].MaxParticles != 0)
                {
                    main.maxParticles = (int)Mathf.Max(1f, main.maxParticles * burstMultiplier);
                }
            }
        }

        private void PolishShaders()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];
                if (!EffectQualityLevelRepository.IsAvailable(particleSystem))
                {
                    particleSystem.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Restores the rate, bursts and particle cap from the snapshot; the rate and bursts are
        /// restored only for systems whose emission is currently enabled.
        /// </summary>
        private void RollBackEmissions()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem.EmissionModule emission = particleSystems[i].emission;
                if (emission.enabled)
                {
                    ParticleSystem.MinMaxCurve rateOverTime = emission.rateOverTime;
                    rateOverTime.constant = prevEffectProperties[i].EmissionRate;
                    emission.rateOverTime = rateOverTime;
                    if (prevEffectProperties[i].Bursts != null)
                    {
                        emission.SetBursts(prevEffectProperties[i].Bursts);
                    }
                }
                ParticleSystem.MainModule main = particleSystems[i].main;
                main.maxParticles = prevEffectProperties[i].MaxParticles;
            }
        }

        private void RollBackShaders()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                ParticleSystem particleSystem = particleSystems[i];
                // Only systems whose active state differs from the snapshot are toggled.
                if (particleSystem.GetActiveSelf() != prevEffectProperties[i].ActiveState)
                {
                    particleSystem.SetActive(prevEffectProperties[i].ActiveState);
                }
            }
        }

        [Handler]
        private void OnMessage(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            // Only the polishing switch triggers reprocessing; a change to the multipliers alone
            // is not handled here. Shaders are restored before emissions, then Process applies the
            // new setting.
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.EffectPolishing)
            {
                RollBackShaders();
                RollBackEmissions();
                Process();
            }
        }

        /// <summary>
        /// Snapshot of one particle system, taken in Awake.
        /// </summary>
        private struct OriginalProperty
        {
            public bool ActiveState;

            public int MaxParticles;

            public float EmissionRate;

            public ParticleSystem.Burst[] Bursts;
        }
    }
}
