using System.Collections.Generic;
using UnityEngine;
using ParticleSystem = UnityEngine.ParticleSystem;

namespace ClientMV.DuelScene
{
    // EffectPolisherProcessor 의 필드들: 다듬기 전 파티클 설정(되돌릴 때 씀)과 파티클 최소치 설정
    public partial class EffectPolisherProcessor : MonoBehaviour
    {
        /// <summary>
        /// 켜질 때 그래픽 설정과 상관없이 파티클 최소치를 지킬지.
        /// </summary>
        public bool ForceUseParticleMinimum = false;

        /// <summary>
        /// 파티클 최소치를 쓸 때 Emission Rate 배율의 하한.
        /// </summary>
        public float MinimumEmissionRateMultiplier = 0f;

        /// <summary>
        /// 파티클 최소치를 쓸 때 Burst 배율의 하한.
        /// </summary>
        public float MinimumBurstMultiplier = 0f;

        private List<ParticleSystem> particleSystems;

        private OriginalProperty[] prevEffectProperties;

        /// <summary>
        /// A multiplier of 1 leaves emission rate and bursts as they were.
        /// </summary>
        private float emissionRateMultiplier = 1f;

        private float burstMultiplier = 1f;

        private bool isModified = false;

        /// <summary>
        /// One entry per particle system: its active state, particle cap, constant emission rate
        /// and bursts.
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
