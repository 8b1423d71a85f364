/*
 * Scales the particle systems under this object to the graphics settings. Awake snapshots each
 * system's active state, max particles, emission rate and bursts, and registers for broadcasts.
 * Process then applies multipliers once, guarded by isModified. A change to the EffectPolishing
 * setting rolls back to the snapshot before processing again, because the scaling multiplies
 * current values and would compound otherwise. Validate rebuilds the list and snapshot when a
 * child system has been destroyed.
 */
using System.Linq;
using Melvezo;
using UnityEngine;
using ParticleSystem = UnityEngine.ParticleSystem;

namespace ClientMV.DuelScene
{
    [DisallowMultipleComponent]
    public partial class EffectPolisherProcessor : MonoBehaviour
    {
        #region Unity Methods

        private void Awake()
        {
            Initialize();
            GameSystem.RegisterObject(this);
        }

        private void OnEnable()
        {
            Process(ForceUseParticleMinimum);
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        #endregion

        #region Public Methods

        public void Process(bool forceUseParticleMinimum = false)
        {
            var configValueEnable = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.EffectPolishing).GetValueBool();

            // isModified makes repeat calls, such as from OnEnable, harmless. Only a rollback
            // followed by clearing the flag allows scaling again.
            if (!configValueEnable || isModified)
            {
                return;
            }

            // With the minimum forced or configured, each multiplier is raised to its floor. For
            // example, a configured burst rate of 0 becomes MinimumBurstMultiplier.
            var useParticleMinimum = forceUseParticleMinimum || GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.UseParticleMinimum).GetValueBool();

            emissionRateMultiplier = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.EmissionRate).GetValueFloat();
            emissionRateMultiplier = useParticleMinimum ? Mathf.Max(emissionRateMultiplier, MinimumEmissionRateMultiplier) : emissionRateMultiplier;

            burstMultiplier = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BurstRate).GetValueFloat();
            burstMultiplier = useParticleMinimum ? Mathf.Max(burstMultiplier, MinimumBurstMultiplier) : burstMultiplier;
            
            PolishShaders();
            PolishEmissions(emissionRateMultiplier, burstMultiplier);

            isModified = true;
        }

        #endregion

        #region Private Methods

        private void Initialize()
        {
            particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true).ToList();

            // The snapshot array is parallel to particleSystems, and index i in one matches index
            // i in the other.
            prevEffectProperties = new OriginalProperty[particleSystems.Count];

            for (var i = 0; i < particleSystems.Count; ++i)
            {
                var particleSystem = particleSystems[i];
                var emission = particleSystem.emission;

                prevEffectProperties[i].ActiveState = particleSystem.GetActiveSelf();
                prevEffectProperties[i].MaxParticles = particleSystem.main.maxParticles;
                prevEffectProperties[i].EmissionRate = emission.rateOverTime.constant;

                prevEffectProperties[i].Bursts = new ParticleSystem.Burst[emission.burstCount];
                emission.GetBursts(prevEffectProperties[i].Bursts);
            }
        }

        /// <summary>
        /// Emission 값을 조절하고 파티클 최대 개수를 제한합니다.
        /// </summary>
        private void PolishEmissions(float emissionRateMultiplier, float burstMultiplier)
        {
            for (var i = 0; i < particleSystems.Count; ++i)
            {
                var particleSystem = particleSystems[i];

                // Only when both multipliers are zero or below is a system stopped and cleared.
                // Otherwise a stopped system is restarted.
                if (emissionRateMultiplier <= 0f && burstMultiplier <= 0f)
                {
                    particleSystem.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                    particleSystem.Clear(false);
                }
                else if (particleSystem.isStopped)
                {
                    particleSystem.Play(false);
                }

                ParticleSystem.EmissionModule emission = particleSystem.emission;

                // Emission Rate
                if (emission.enabled)
                {
                    var rateOverTime = emission.rateOverTime;    
                    // Multiplies the current constant, not the snapshot, which is why a rollback
                    // must precede any second pass.
                    rateOverTime.constant *= emissionRateMultiplier;

                    if (prevEffectProperties[i].Bursts != null)
                    {
                        var newBursts = new ParticleSystem.Burst[emission.burstCount];
                        emission.GetBursts(newBursts);

                        for (var j = 0; j < newBursts.Length; ++j)
                        {
                            // Bursts whose original maxCount was zero stay untouched. Others are
                            // scaled but kept at least 1: maxCount 30 times 0.5 gives 15, and
                            // times 0.01 gives 0.3, which is raised to 1.
                            if (prevEffectProperties[i].Bursts[j].maxCount != 0)
                            {
                                newBursts[j].minCount = (short) Mathf.Max(1, newBursts[j].minCount * burstMultiplier);
                                newBursts[j].maxCount = (short) Mathf.Max(1, newBursts[j].maxCount * burstMultiplier);
                            }
                        }
                        emission.SetBursts(newBursts);
                    }

                    emission.rateOverTime = rateOverTime;
                }

                // Max Particles
                var main = particleSystem.main;

                if (prevEffectProperties[i].MaxParticles != 0)
                {
                    // maxParticles is scaled by the burst multiplier, not the emission one, and is
                    // floored at 1 unless it was originally zero.
                    main.maxParticles = (int) Mathf.Max(1, main.maxParticles * burstMultiplier);
                }
            }
        }

        /// <summary>
        /// 현재 이펙트 품질에서 사용할 수 없는 파티클 시스템을 끕니다.
        /// </summary>
        private void PolishShaders()
        {
            for (var i = 0; i < particleSystems.Count; ++i)
            {
                var particleSystem = particleSystems[i];

                if (!EffectQualityLevelRepository.IsAvailable(particleSystem))
                {
                    particleSystem.SetActive(false);
                }
            }
        }

        private void RollBackEmissions()
        {
            for (var i = 0; i < particleSystems.Count; ++i)
            {
                ParticleSystem.EmissionModule emission = particleSystems[i].emission;
                if (emission.enabled)
                {
                    // Restores the rate as a constant curve holding the snapshot value.
                    emission.rateOverTime = new ParticleSystem.MinMaxCurve(prevEffectProperties[i].EmissionRate);

                    if (prevEffectProperties[i].Bursts != null)
                    {
                        emission.SetBursts(prevEffectProperties[i].Bursts);
                    }
                }

                var main = particleSystems[i].main;
                
                main.maxParticles = prevEffectProperties[i].MaxParticles;
		    }
        }

	    private void RollBackShaders()
	    {
		    for (var i = 0; i < particleSystems.Count; ++i)
		    {
                var particleSystem = particleSystems[i];

                // Only systems whose active state differs from the snapshot are touched.
                if (particleSystem.GetActiveSelf() != prevEffectProperties[i].ActiveState)
                {
				    particleSystem.SetActive(prevEffectProperties[i].ActiveState);
                }
		    }
	    }

		/// <summary>
		/// 파괴되지 않은 파티클 시스템만 보존합니다.
		/// </summary>
		private void RemoveDestroyedParticleSystems()
		{
			particleSystems.RemoveAll(ps => ps == null);
		}

		/// <summary>
		/// 검증 과정을 거쳐 모디파이 수행이 가능한지 검사합니다.
		/// 파괴된 파티클 시스템이 있으면 목록을 정리하고 롤백한 뒤 다시 처리합니다.
		/// </summary>
		/// <returns>검증 결과</returns>
		private bool Validate()
		{
			// On any destroyed entry, this cleans up, rolls back, re-snapshots and reprocesses
			// itself. It returns false so the caller skips its own rollback and process.
			if (particleSystems.Any(ps => ps == null))
			{
				Debug.LogWarning(gameObject.name + " : 파괴된 파티클시스템이 존재합니다. EffectPolisherProcess를 재실행합니다.");

				RemoveDestroyedParticleSystems();

				RollBackShaders();
				RollBackEmissions();
				Initialize();
				isModified = false;

				// Process
				Process(ForceUseParticleMinimum);
				
				return false;
			}

			return true;
		}

		#endregion

		#region Message Handlers

		[Handler]
        private void OnMessage(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            // Only the EffectPolishing setting triggers reprocessing here. Rollback comes first so
            // the new multipliers apply to original values.
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.EffectPolishing)
            {
				if(!Validate())
					return;

				RollBackShaders();
				RollBackEmissions();
                isModified = false;

                // Process
                Process(ForceUseParticleMinimum);
            }
        }

        #endregion
    }
}
