/*
 * Puts one card picture into every image, UI particle and renderer target the component holds,
 * loading a sprite from asset bundles by card name and asset name when given a name or a
 * character. Images take the sprite directly, while particles and renderers get a cloned material
 * whose main texture is replaced. The static overloads look up the component on a GameObject and
 * forward to the matching instance overload, doing nothing when the object or component is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.AssetBundle;
using UiParticles;
using ClientMV.DuelScene;

namespace ClientMV.Presentation
{
    internal partial class MainTextureTargetContainer : MonoBehaviour
    {
        public void Apply(Sprite sprite)
        {
            // Null entries in any of the three target lists are skipped.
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
                    // Cloning first keeps the texture change off the material this target held
                    // before; each call makes a fresh copy.
                    particle.material = new Material(particle.material);
                    particle.material.mainTexture = sprite.texture;
                }
            }

            foreach (var rend in Renderers)
            {
                if (rend != null)
                {
                    rend.material = new Material(rend.material);
                    rend.material.mainTexture = sprite.texture;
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
            // A null character leaves every target unchanged.
            if (character == null) return;

            // The card's Name serves as the bundle key, with assetName picking the asset within
            // it.
            Apply(LoadCardImage(character.Card.Name, assetName));
        }

        public void Apply(string characterName, string assetName = "billboard")
        {
            Apply(LoadCardImage(characterName, assetName));
        }

        private Sprite LoadCardImage(string characterName, string assetName = "billboard")
        {
            return AssetBundleManager.LoadCardAsset<Sprite>(characterName, assetName);
        }

        public static void Apply(GameObject obj, Sprite sprite)
        {
            // Objects without a container are ignored, so callers can pass any GameObject.
            if (obj == null) return;

            var container = obj.GetComponent<MainTextureTargetContainer>();
            if (container != null)
            {
                container.Apply(sprite);
            }
        }

        public static void Apply(GameObject obj, Character character, string assetName = "billboard")
        {
            if (obj == null) return;

            var container = obj.GetComponent<MainTextureTargetContainer>();
            if (container != null)
            {
                container.Apply(character, assetName);
            }
        }

        public static void Apply(GameObject obj, string characterName, string assetName = "billboard")
        {
            if (obj == null) return;
            var container = obj.GetComponent<MainTextureTargetContainer>();
            if (container != null)
            {
                container.Apply(characterName, assetName);
            }
        }
    }
}
