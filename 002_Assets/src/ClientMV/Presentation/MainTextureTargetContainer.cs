/*
 * Pushes one sprite or its texture into every serialized Image, UiParticles and Renderer target,
 * skipping null entries. Overloads that take a name or Character first load the sprite from the
 * card asset bundles. Static overloads find this component on a given GameObject and forward to
 * it.
 */
using ClientMV.AssetBundle;
using ClientMV.DuelScene;
using System.Collections.Generic;
using UiParticles;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
	internal class MainTextureTargetContainer : MonoBehaviour
	{
		[SerializeField] public List<Image> ImageTargets;
		[SerializeField] public List<UiParticles.UiParticles> UiParticleTargets;
		[SerializeField] public List<Renderer> Renderers;

		/// <summary>
		/// Images take the sprite itself, while particle and renderer targets take sprite.texture,
		/// so sprite must be non-null whenever either of those lists has a live entry.
		/// </summary>
		public void Apply(Sprite sprite)
		{
			foreach (var image in ImageTargets)
			{
				if (image != null)
				{
					image.sprite = sprite;
				}
			}

			foreach (var particle in UiParticleTargets)
			{
				if (particle != null)
				{
					// Assigning a fresh copy of the current material lets the texture change
					// affect only this target, not others sharing that material.
					particle.material = new Material(particle.material);
					particle.material.mainTexture = sprite.texture;
				}
			}

			foreach (var renderer in Renderers)
			{
				if (renderer != null)
				{
					renderer.material = new Material(renderer.material);
					renderer.material.mainTexture = sprite.texture;
				}
			}
		}

		public void ApplyTextureUIParticle(Texture texture)
		{
			foreach (var particle in UiParticleTargets)
			{
				if (particle != null)
				{
					particle.material = new Material(particle.material);
					particle.material.mainTexture = texture;
				}
			}
		}

		public void Apply(Character character, string assetName = "billboard")
		{
			if (character == null) return;
			this.Apply(LoadCardImage(character.Card.Name, assetName));
		}

		public void Apply(string characterName, string assetName = "billboard")
		{
			this.Apply(LoadCardImage(characterName, assetName));
		}

		private Sprite LoadCardImage(string characterName, string assetName = "billboard")
		{
			return AssetBundleManager.LoadCardAsset<Sprite>(characterName, assetName);
		}

		/// <summary>
		/// Static helpers do nothing when obj is null or lacks this component.
		/// </summary>
		public static void Apply(GameObject obj, Sprite sprite)
		{
			if (obj == null) return;

			var target = obj.GetComponent<MainTextureTargetContainer>();
			if (target != null)
			{
				target.Apply(sprite);
			}
		}

		public static void Apply(GameObject obj, Character character, string assetName = "billboard")
		{
			if (obj == null) return;

			var target = obj.GetComponent<MainTextureTargetContainer>();
			if (target != null)
			{
				target.Apply(character, assetName);
			}
		}

		public static void Apply(GameObject obj, string characterName, string assetName = "billboard")
		{
			if (obj == null) return;

			var target = obj.GetComponent<MainTextureTargetContainer>();
			if (target != null)
			{
				target.Apply(characterName, assetName);
			}
		}
	}
}
