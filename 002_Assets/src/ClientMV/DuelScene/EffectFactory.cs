/*
 * Plays one-shot duel visual effects through a single TriggerEffect instance that every public
 * method forwards to. Each effect is spawned under a target transform, or at a world position and
 * rotation, using EffectTool.PlayOnce for plain prefabs or DirectorTool.PlayOnce for
 * timeline-driven ones. The blink, frenzy and noise effects then load a sprite from the card's
 * asset bundle by card name and asset name and put it on the spawned effect, so the glow or mask
 * shows that card's own art.
 */
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ClientMV.DuelScene {
    internal static class EffectFactory {

        static readonly TriggerEffect TRIGGER      = new TriggerEffect();
        public static void SimpleHit(Transform to) => TRIGGER.SimpleHit(to);
        public static void Slash(Transform to) => TRIGGER.Slash(to);
        public static void Frenzy(Transform to, string cardName, string prefabPath = null) => TRIGGER.Frenzy(to, cardName, prefabPath);
        public static void Explosion(Vector3 toPosition, Quaternion toRotation) => TRIGGER.Explosion(toPosition, toRotation);
        /// <summary>
        /// The character overloads return early on null. They differ only in the glow prefab path
        /// and, for the second white overload, in which card image asset is shown.
        /// </summary>
        public static void WhiteBlink(Character character) {
            if (character == null)
                return;
            TRIGGER.BlinkInternal(character.FigureImageTransform, character.Card.Name, "Prefabs/FX/Fx_Duel_Billboard_StartGlow", "billboard");
        }
        public static void WhiteBlink(Character character, string imageAssetName) {
            if (character == null)
                return;

            TRIGGER.BlinkInternal(character.FigureImageTransform, character.Card.Name, "Prefabs/FX/Fx_Duel_Billboard_StartGlow", imageAssetName);
        }
        public static void RedBlink(Character character) {
            if (character == null)
                return;

            TRIGGER.BlinkInternal(character.FigureImageTransform, character.Card.Name, "Prefabs/FX/Fx_Duel_Billboard_StartGlow_Red", "billboard");
        }
        public static void GreenBlink(Character character) {
            if (character == null)
                return;

            TRIGGER.BlinkInternal(character.FigureImageTransform, character.Card.Name, "Prefabs/FX/Fx_Duel_Billboard_StartGlow_Green", "billboard");
        }

        public static void NavyBlink(Character character) {
            if (character == null)
                return;

            TRIGGER.BlinkInternal(character.FigureImageTransform, character.Card.Name, "Prefabs/FX/Fx_Duel_Billboard_StartGlow_Navy", "billboard");
        }

        /// <summary>
        /// Leader blinks pass the leader's Name as the card name, and BlinkLeaderInternal loads the
        /// "character" asset rather than "billboard".
        /// </summary>
        public static void RedBlinkLeader(Leader target) => TRIGGER.BlinkLeaderInternal(target.FigureImage.transform, target.Name, "Prefabs/FX/FX_Duel_Leader_StartGlow_Red");
        public static void WhiteBlinkLeader(Leader target) => TRIGGER.BlinkLeaderInternal(target.FigureImage.transform, target.Name, "Prefabs/FX/FX_Duel_Leader_StartGlow");

        public static void NoiseCharacter(Transform target, string cardName) => TRIGGER.NoiseCharacter(target, cardName);

        abstract class EffectBase {
        }

        /// <summary>
        /// It has no fields, so the one static instance can serve every call.
        /// </summary>
        class TriggerEffect : EffectBase {
            public void SimpleHit(Transform to) {
                GameObject effect = EffectTool.PlayOnce("Prefabs/FX/Eff_Hit", to);

                // Zeroing the local position draws the hit at the origin of the target transform.
                effect.transform.localPosition = Vector3.zero;

                // GetOrAddComponent creates the SortingGroup if it is missing before its order is
                // raised to 1. Explosion does the same.
                effect.gameObject.GetOrAddComponent<SortingGroup>().sortingOrder = 1;
            }

            public void Slash(Transform to) {
                // Random.Range with ints excludes the maximum, so this picks Attack01 or Attack02.
                // The next roll returns 0 or 1, giving 0 or 180 degrees with equal odds, and that
                // value is written through OverrideY on the effect's current local euler angles.
                string name = $"Prefabs/FX/Fx_Duel_VillainsGame_Attack0{Random.Range(1, 3)}";
                float rotY = Random.Range(0, 2) != 0 ? 180f : 0f;
                GameObject effect = EffectTool.PlayOnce(name, to);
                Vector3 euler = effect.transform.localEulerAngles;
                effect.transform.localEulerAngles = euler.OverrideY(rotY);
            }

            public void Frenzy(Transform to, string cardName, string prefabPath = null) {
                // A null or empty prefabPath falls back to the default prefab. Whichever prefab
                // plays needs a child named Fx_Image_Mask with an Image, which receives the card's
                // billboard sprite.
                string name = !prefabPath.IsNullOrEmpty() ? prefabPath : "Prefabs/FX/Fx_Duel_DraxArtherDouglas_Cry";

                PlayableDirectorHelper obj = DirectorTool.PlayOnce(name, to);

                Transform maskImage = obj.transform.FindChildByName("Fx_Image_Mask");
                Image frenzyImage = maskImage.GetComponent<Image>();

                frenzyImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
            }

            public void Explosion(Vector3 toPosition, Quaternion toRotation) {
                GameObject effect = EffectTool.PlayOnce("Prefabs/FX/Fx_RangedMissile_bullet_hit", toPosition, toRotation);

                effect.gameObject.GetOrAddComponent<SortingGroup>().sortingOrder = 1;
            }

            public void BlinkInternal(Transform target, string cardName, string effectName, string imageAssetName = "billboard") {
                PlayableDirectorHelper effect = DirectorTool.PlayOnce(effectName, target);
                // The Image is read from the spawned effect's own object, not from a child, so
                // glow prefabs need an Image on their root.
                Image image = effect.GetComponent<Image>();

                image.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, imageAssetName);
            }

            public void BlinkLeaderInternal(Transform target, string cardName, string effectName) {
                PlayableDirectorHelper effect = DirectorTool.PlayOnce(effectName, target);
                Image image = effect.GetComponent<Image>();

                image.sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");
            }

            public void NoiseCharacter(Transform target, string cardName) {
                GameObject effectObject = EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_Coulson_ChangeNoise", target);
                Sprite sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");

                // Each UiParticles gets a new Material copied from its current one, so later
                // changes stay with this effect instance. Only the child named
                // Fx_Figure_UnderNoise then gets the character sprite's texture as _MainTex.
                foreach (UiParticles.UiParticles effect in effectObject.GetComponentsInChildren<UiParticles.UiParticles>()) {
                    effect.material = new Material(effect.material);
                    if (effect.name == "Fx_Figure_UnderNoise")
                        effect.materialForRendering.SetTexture("_MainTex", sprite.texture);
                }
            }
        }
    }
}
