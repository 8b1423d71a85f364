/*
 * Fades child particle or renderer materials in and out by driving the alpha of a grey _TintColor.
 * Awake collects targets, makes them invisible and starts in the Appear state. Each frame, Update
 * moves passedTime toward FadeDuration or toward zero, and alpha is the squared ratio of the two.
 * Destroy starts fading out and removes the object once alpha reaches zero.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UiParticles;
using UnityEngine;

namespace ClientMV.Presentation
{
	public class ParticleFadeController : MonoBehaviour
	{
		public enum State
		{
			Appear,
			Disappear
		}

		public float FadeDuration = 5;

		private readonly List<Material> materialList = new List<Material>();
		private readonly List<SetPropertyGraphic> graphicList = new List<SetPropertyGraphic>();

		private float passedTime;
		private Color tintColor;
		private State currentState;

		private void Awake()
		{
			// UiParticles children take precedence, and each gets a SetPropertyGraphic for
			// tinting; Renderer materials are tinted directly only when no UiParticles exist.
			if (GetComponentsInChildren<UiParticles.UiParticles>() is var particles && particles.Length != 0)
			{
				foreach (var particle in particles)
				{
					materialList.Add(particle.material);
					graphicList.Add(particle.gameObject.AddComponent<SetPropertyGraphic>());
				}
			}
			else
			{
				foreach (var skinnedMeshRenderer in GetComponentsInChildren<Renderer>())
				{
					materialList.Add(skinnedMeshRenderer.material);
				}
			}

			tintColor = new Color(0.5f, 0.5f, 0.5f, 0);
			SetParticleAlpha(0);
			currentState = State.Appear;
		}

		public void PlayAppearence()
		{
			currentState = State.Appear;
		}

		public void PlayDisappearence(float? fadeDuration = null)
		{
			if (fadeDuration != null)
				FadeDuration = fadeDuration.Value;

			// Clamping matters when a shorter fadeDuration is passed: fade-out then starts at full
			// alpha instead of staying opaque while the surplus time runs down.
			if (passedTime > FadeDuration)
				passedTime = FadeDuration;

			currentState = State.Disappear;
		}

		public void Destroy(float? fadeDuration = null)
		{
			PlayDisappearence(fadeDuration);
			// passedTime now equals the seconds left to fade to zero, so the object is destroyed
			// as the fade finishes.
			Destroy(gameObject, passedTime);
		}

		private void Update()
		{
			switch (currentState)
			{
				case State.Appear:
					if (passedTime < FadeDuration)
					{
						passedTime += Time.deltaTime;
						SetParticleAlpha(GetCurrentAlpha());
					}
					break;

				case State.Disappear:
					if (passedTime > 0)
					{
						passedTime -= Time.deltaTime;
						SetParticleAlpha(GetCurrentAlpha());
					}
					break;

				default:
					Debug.LogError("비정상적인 상태에 도달했습니다");
					break;
			}
		}

		private float GetCurrentAlpha()
		{
			// For example, FadeDuration 5 and passedTime 2.5 give 0.25.
			float alpha = Mathf.Pow(passedTime / FadeDuration, 2);
			// alpha가 0과 1에서 조금 낮을때 최솟값과 최댓값으로 보내주는 코드임.
			if (alpha > 0.99f || alpha < 0.01f)
				alpha = alpha <= 0.5f ? 0 : 1;
			return alpha;
		}

		private void SetParticleAlpha(float alpha)
		{
			foreach (var graphic in graphicList)
			{
				tintColor.a = alpha;
				graphic.SetColor("_TintColor", tintColor);
			}

			if (graphicList.Count == 0)
			{
				foreach (var material in materialList)
				{
					tintColor.a = alpha;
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
