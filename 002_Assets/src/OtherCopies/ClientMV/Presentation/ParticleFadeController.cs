/*
 * Fades a particle effect in and out by setting the alpha of a _TintColor colour, using the square
 * of passedTime over FadeDuration. Awake collects targets: with UiParticles children it keeps
 * their materials and adds a SetPropertyGraphic to each, otherwise it takes every child Renderer's
 * material; it then sets alpha to zero and starts in Appear. Update moves passedTime up toward
 * FadeDuration while appearing and down toward zero while disappearing. Switching state mid-fade
 * therefore reverses from the current alpha instead of restarting.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using UiParticles;
using System;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 파티클 Fade In/Out을 실행합니다.
    /// UI Particle 또는 파티클 그래프 최상단에
    /// 컴포넌트 추가해서 사용합니다.
    /// </summary>
    public partial class ParticleFadeController : MonoBehaviour
    {
        private void Awake()
        {
            UiParticles.UiParticles[] graphics = GetComponentsInChildren<UiParticles.UiParticles>();
            
            if (graphics.Length > 0)
            {
                foreach (var graphic in graphics)
                {
                    materialList.Add(graphic.material);
                    // In this branch colours go through the added SetPropertyGraphic components,
                    // not the collected materials.
                    graphicList.Add(graphic.gameObject.AddComponent<SetPropertyGraphic>());
                }
            }
            else
            {
                var renderers = GetComponentsInChildren<Renderer>();

                foreach (var renderer in renderers)
                {
                    materialList.Add(renderer.material);
                }
            }

            // RGB stays at 0.5 grey; only alpha changes afterwards.
            tintColor = new Color(0.5f, 0.5f, 0.5f, 0f);
            SetParticleAlpha(0);
            currentState = State.Appear;
        }

        public void PlayAppearence()
        {
            currentState = State.Appear;
        }

        public void PlayDisappearence(float? fadeDuration = null)
        {
            if (fadeDuration != null) FadeDuration = (float)fadeDuration;

            // Trims an appear overshoot, or a longer earlier duration, so fading out begins at
            // full alpha without idle frames.
            if (passedTime > FadeDuration) passedTime = FadeDuration;
            currentState = State.Disappear;
        }

        public void Destroy(float? fadeDuration = null)
        {
            PlayDisappearence(fadeDuration);
            // passedTime now holds the remaining fade-out time, so destruction lands as alpha
            // reaches zero; an object only half faded in is destroyed sooner.
            Destroy(gameObject, passedTime);
        }

        private void Update()
        {
            switch (currentState)
            {
                case State.Appear:
                {
                    if (passedTime < FadeDuration)
                    {
                        passedTime += Time.deltaTime;
                        SetParticleAlpha(GetCurrentAlpha());
                    }
                    else
                    {
                        return;
                    }
                    break;
                }
                case State.Disappear:
                {
                    if (passedTime > 0)
                    {
                        passedTime -= Time.deltaTime;
                        SetParticleAlpha(GetCurrentAlpha());
                    }
                    else
                    {
                        return;
                    }
                    break;
                }
                default:
                {
                    Debug.LogError("비정상적인 상태에 도달했습니다");
                    break;
                }
            }
        }

        private float GetCurrentAlpha()
        {
            // With FadeDuration 1 and passedTime 0.5 the alpha is 0.25, so fades start slowly and
            // speed up.
            float alpha = (float)Math.Pow(passedTime / FadeDuration, 2);
            // Snaps the ends: an overshoot ratio of 1.05 gives about 1.10 and becomes 1, and a
            // slightly negative passedTime squares to a tiny value that becomes 0.
            if (alpha > 0.99f || alpha < 0.01f) alpha = alpha > 0.5f ? 1f : 0f;
            return alpha;
        }

        private void SetParticleAlpha(float alpha)
        {
            foreach(var graphic in graphicList)
            {
                tintColor.a = alpha;
                graphic.SetColor("_TintColor", tintColor);
            }

            // Materials are written directly only when Awake found no UiParticles.
            if (graphicList.Count == 0)
            {
                tintColor.a = alpha;
                foreach (var material in materialList)
                {
                    material.SetColor("_TintColor", tintColor);
                }
            }
        }

        [Button]
        public void AppearDebug()
        {
            PlayAppearence();
        }

        [Button]
        public void DisappearDebug()
        {
            PlayDisappearence();
        }
    }
}
