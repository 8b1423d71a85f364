/*
 * Fades every particle in the effect in or out by writing the alpha of a grey _TintColor. Awake
 * gathers the targets. Update then raises passedTime in the Appear state or lowers it in
 * Disappear, and maps it to alpha through a squared curve, so a fade-out starts from wherever the
 * fade-in reached. PlayAppearence, PlayDisappearence and Destroy only switch the state or adjust
 * passedTime; Update does the fading.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UiParticles;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    // 각 이펙트에 컴포넌트로 붙입니다
    public class ParticleManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds into the fade; alpha derives from it, so appearing and disappearing share this
        /// one counter.
        /// </summary>
        private float passedTime = 0.0f;

        // Editor에서 조절할 수 있도록 합니다
        public float FadeDuration = 5.0f;

        private readonly List<Material> materialList = new List<Material>();

        private readonly List<SetPropertyGraphic> graphicList = new List<SetPropertyGraphic>();

        private Color tintColor;

        public enum State
        {
            Appear,
            Disappear
        }
        private State currentState;

        private void Awake()
        {
            var particleList = this.GetComponentsInChildren<UiParticles.UiParticles>();

            // UI particles each get a SetPropertyGraphic, and alpha is then written through those;
            // otherwise the child Renderer materials take it directly.
            if (particleList.Length > 0)
            {
                foreach (var particle in particleList)
                {
                    this.materialList.Add(particle.material);

                    this.graphicList.Add(particle.gameObject.AddComponent<SetPropertyGraphic>());
                }
            }
            else
            {
                foreach (var particle in this.GetComponentsInChildren<Renderer>())
                {
                    this.materialList.Add(particle.material);
                }
            }

            this.tintColor = new Color(0.5f, 0.5f, 0.5f, 0.0f);

            // Starting at alpha 0 hides the effect until Update begins fading it in.
            this.SetParticleAlpha(0.0f);

            this.currentState = State.Appear;
        }

        public void PlayAppearence()
        {
            this.currentState = State.Appear;
        }

        /// <summary>
        /// fadeDuration에 파라메터를 입력하면
        /// Appear에 사용된 시간과 달리
        /// Disappear할 때의 시간을 조절할 수 있습니다
        /// </summary>
        public void PlayDisappearence(float? fadeDuration = null)
        {
            if (fadeDuration != null)
            {
                this.FadeDuration = (float)fadeDuration;
            }
            
            // 갑자기 Disappearence 씬으로 넘어갈 때
            // FadeDuration을 넘길 수 있으니
            if (this.passedTime > this.FadeDuration)
            {
                // With passedTime 5 and a new duration of 2, passedTime becomes 2, so alpha starts
                // at 1 and reaches 0 in 2 seconds.
                this.passedTime = this.FadeDuration;
            }

            this.currentState = State.Disappear;
        }
        
        /// <summary>
        /// PlayDisappearance 호출 후 Destroy까지 진행합니다
        /// </summary>
        public void Destroy(float? fadeDuration = null)
        {
            this.PlayDisappearence(fadeDuration);

            // The two-argument call resolves to Unity's delayed Object.Destroy. passedTime is how
            // long the fade-out needs to reach 0, so the object is removed as the fade finishes.
            Destroy(this.gameObject, this.passedTime);
        }

        private void Update()
        {
            switch (this.currentState)
            {
                case State.Appear:
                    // Counting stops once passedTime reaches FadeDuration, and it can overshoot by
                    // up to one frame's deltaTime.
                    if (this.passedTime < this.FadeDuration)
                    {
                        this.passedTime += Time.deltaTime;
                        this.SetParticleAlpha(this.GetCurrentAlpha());
                    }
                    break;

                case State.Disappear:
                    // This can likewise undershoot below zero by one frame's deltaTime.
                    if (this.passedTime > 0)
                    {
                        this.passedTime -= Time.deltaTime;
                        this.SetParticleAlpha(this.GetCurrentAlpha());
                    }
                    break;
                default:
                    Debug.LogError("비정상적인 상태에 도달했습니다");
                    break;
            }
        }

        // 제곱수 그래프로 점점 Alpha값이 증가하도록 합니다
        private float GetCurrentAlpha()
        {
            var result = (float)Math.Pow(this.passedTime / this.FadeDuration, 2);

            // Snapping absorbs overshoot at either end: 5.02 of 5 gives 1.008 and becomes 1, and
            // -0.01 of 5 squares to 0.000004 and becomes 0. Middle values pass through, so 2.5 of
            // 5 gives 0.25.
            if (result > 0.99f || result < 0.01f)
            {
                result = result > 0.5f ? 1 : 0;
            }
            
            return result;
        }
        
        private void SetParticleAlpha(float alpha)
        {
            foreach (var material in this.graphicList)
            {
                this.tintColor.a = alpha;

                material.SetColor("_TintColor", this.tintColor);
            }

            // Materials are tinted directly only when no graphics were added in Awake.
            if (this.graphicList.Count == 0)
            {
                this.tintColor.a = alpha;

                foreach (var material in this.materialList)
                {
                    material.SetColor("_TintColor", this.tintColor);
                }
            }
        }
        
        [Button]
        public void AppearDebug()
        {
            this.PlayAppearence();
        }
        [Button]
        public void DisappearDebug()
        {
            this.PlayDisappearence();
        }
    }
}
