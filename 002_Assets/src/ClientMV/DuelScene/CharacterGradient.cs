/*
 * Shows status tints on a character's figure by driving shader properties on the figure image's
 * material, with one Gradient asset per state turned into a texture. After Initialize builds one
 * container per enum value, TurnOn and TurnOff treat gradientList as a stack whose last entry is
 * the visible tint. Each change puts the outgoing tint in the shader's start slot and the incoming
 * one in the end slot, then tweens _GradientStrength from 0 to 1 over 0.15 seconds. Removing the
 * last entry instead fades the strength to 0 and then clears the end slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Presentation;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class GradientContainer
    {
        public Character.GradientType GradientType;

        public float Strength;

        public Texture2D Texture;

        public GradientContainer(Character.GradientType gradType, float str, Texture2D tex)
        {
            GradientType = gradType;
            Strength = str;
            Texture = tex;
        }
    }

    public class CharacterGradient : MonoBehaviour
    {
        [SerializeField]
        private Gradient attackableGradient;

        [SerializeField]
        private Gradient unreachableGradient;

        [SerializeField]
        private Gradient exhaustedGradient;

        /// <summary>
        /// One container per enum value, built once in Initialize; TurnOn pushes these same
        /// instances, so the stack holds references to them.
        /// </summary>
        private Dictionary<Character.GradientType, GradientContainer> gradient = new Dictionary<Character.GradientType, GradientContainer>();

        /// <summary>
        /// Stack of active tints, where the last entry is current; TurnOn removes any entry of the
        /// pushed type first, so a type can appear at most once.
        /// </summary>
        private List<GradientContainer> gradientList = new List<GradientContainer>();

        /// <summary>
        /// The running strength tween; it is killed before a new one starts so that two tweens
        /// never write _GradientStrength at the same time.
        /// </summary>
        private Tween gradientTween;

        private Image figureImage;

        private bool isInitialized;

        public Character.GradientType CurrentGradientType
        {
            get { return gradientList.IsEmpty() ? Character.GradientType.None : gradientList.Last().GradientType; }
        }

        public GradientContainer CurrentGradient
        {
            get { return gradientList.IsEmpty() ? null : gradientList.Last(); }
        }

        private float GradientStrength
        {
            get { return figureImage.material.GetFloat("_GradientStrength"); }
            set { figureImage.material.SetFloat("_GradientStrength", value); }
        }

        /// <summary>
        /// Must run before TurnOn, which returns early until isInitialized is set, and before any
        /// method that touches figureImage.material.
        /// </summary>
        public void Initialize(Image figureImage)
        {
            foreach (var type in GetGradientTypes())
            {
                // Types outside the switch in CreateGradientContainer get a null container here.
                gradient[type] = CreateGradientContainer(type);
            }

            this.figureImage = figureImage;
            isInitialized = true;
        }

        public Character.GradientType TestType;

        /// <summary>
        /// Editor button that rebuilds the container for TestType, so edited Gradient assets are
        /// picked up, then pushes it without TurnOn's checks.
        /// </summary>
        [Button(ButtonSizes.Medium)]
        private void TestGradientType()
        {
            gradient[TestType] = CreateGradientContainer(TestType);
            PushGradient(gradient[TestType]);
        }

        public void TurnOn(Character.GradientType gradientType)
        {
            if (!isInitialized)
            {
                return;
            }

            // Re-enabling the tint already on top would restart the blend, so it is skipped.
            if (CurrentGradientType == gradientType)
            {
                return;
            }

            // While Exhausted is on top, no other tint can be pushed over it.
            if (CurrentGradientType == Character.GradientType.Exhausted)
            {
                return;
            }

            gradientList.Remove(g => g.GradientType == gradientType);
            PushGradient(gradient[gradientType]);
        }

        public void TurnOff(Character.GradientType? gradientType = null)
        {
            if (!IsRemoveable(gradientType))
            {
                return;
            }

            // A null argument means whatever is on top. When that is the only entry, the tint
            // fades out entirely instead of blending to a lower one.
            if (gradientList.Count == 1 && (CurrentGradientType == gradientType || gradientType == null))
            {
                ClearGradient();
            }
            else if (CurrentGradientType == gradientType || gradientType == null)
            {
                PopGradient();
            }
            else
            {
                // A tint below the top is dropped silently; the visible tint does not change, so
                // no tween runs.
                gradientList.Remove(g => g.GradientType == gradientType && gradientType != null);
            }
        }

        public bool IsCurrent(Character.GradientType type)
        {
            return CurrentGradientType == type;
        }

        public void Refresh()
        {
            // With no old gradient the start slot keeps whatever the material already holds, and
            // the current tint is faded in again from strength 0.
            SetGradient(CurrentGradient, null);
        }

        private void PushGradient(GradientContainer newGradient)
        {
            // CurrentGradient has to be read before the Add, otherwise the new entry would blend
            // against itself.
            SetGradient(newGradient, CurrentGradient);
            gradientList.Add(newGradient);
        }

        private void PopGradient()
        {
            var oldGradient = gradientList.RemoveLast();
            // TurnOff only reaches this with two or more entries, so a lower entry is left to
            // become current.
            var newGradient = gradientList.Last();
            SetGradient(newGradient, oldGradient);
        }

        private void SetGradient(GradientContainer newGradient, GradientContainer oldGradient = null)
        {
            SetStartGradient(oldGradient);
            SetEndGradient(newGradient);
            CreateGradientTween(0f, 1f);
        }

        private void ClearGradient()
        {
            gradientList.Clear();
            UnsetStartGradient();
            // Fades from the present strength rather than from 1, so clearing mid-blend does not
            // jump; the end texture is only cleared once the fade finishes.
            CreateGradientTween(GradientStrength, 0f, UnsetEndGradient);
        }

        private void CreateGradientTween(float startValue, float endValue, Action onComplete = null)
        {
            KillGradientTween();
            gradientTween = DOTweenEx.ToFloat(startValue, endValue, 0.15f, t => { GradientStrength = t; });

            gradientTween.OnComplete(() =>
            {
                onComplete?.Invoke();
                gradientTween = null;
            });

            Holder.Add(gradientTween);
        }

        private void KillGradientTween()
        {
            if (gradientTween != null && !gradientTween.IsComplete())
            {
                gradientTween.Kill();
            }
        }

        private void SetStartGradient(GradientContainer container)
        {
            if (container == null)
            {
                return;
            }

            figureImage.material.SetTexture("_GradientStartTex", container.Texture);
            figureImage.material.SetFloat("_GradientStartStrength", container.Strength);
            figureImage.material.SetFloat("_UseGradientBlend", 1f);
            figureImage.material.EnableKeyword("USE_GRADIENT_BLEND");
        }

        private void SetEndGradient(GradientContainer container)
        {
            if (container == null)
            {
                return;
            }

            figureImage.material.SetTexture("_GradientEndTex", container.Texture);
            figureImage.material.SetFloat("_GradientEndStrength", container.Strength);
            figureImage.material.SetFloat("_UseGradientColor", 1f);
            figureImage.material.EnableKeyword("USE_GRADIENT_COLOR");
        }

        private void UnsetStartGradient()
        {
            figureImage.material.SetTexture("_GradientStartTex", null);
            figureImage.material.SetFloat("_GradientBlendStrength", 0f);
            figureImage.material.SetFloat("_UseGradientBlend", 0f);
            figureImage.material.DisableKeyword("USE_GRADIENT_BLEND");
        }

        private void UnsetEndGradient()
        {
            figureImage.material.SetTexture("_GradientEndTex", null);
            figureImage.material.SetFloat("_UseGradientColor", 0f);
            figureImage.material.DisableKeyword("USE_GRADIENT_COLOR");
            gradientTween = null;
        }

        private GradientContainer CreateGradientContainer(Character.GradientType type)
        {
            switch (type)
            {
                case Character.GradientType.Enemy:
                    // Enemy shares the attackable texture but at 0.4 strength, so it is a weaker
                    // version of the same tint.
                    return new GradientContainer(type, 0.4f, attackableGradient.CreateOrFindTexture(false));
                case Character.GradientType.Attackable:
                    return new GradientContainer(type, 1f, attackableGradient.CreateOrFindTexture(false));
                case Character.GradientType.Unreachable:
                    return new GradientContainer(type, 1f, unreachableGradient.CreateOrFindTexture(false));
                case Character.GradientType.Exhausted:
                    return new GradientContainer(type, 1f, exhaustedGradient.CreateOrFindTexture(false));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns false on an empty stack, and whenever Enemy is on top, so nothing can be removed
        /// while Enemy is current. With Exhausted on top only a request for Exhausted itself
        /// passes: TurnOff(Attackable) gives isExhausted true and isImmutable false, so result is
        /// true and the call is refused.
        /// </summary>
        private bool IsRemoveable(Character.GradientType? type)
        {
            if (gradientList.IsEmpty())
            {
                return false;
            }

            var isEnemy = CurrentGradientType == Character.GradientType.Enemy;
            var isExhausted = CurrentGradientType == Character.GradientType.Exhausted;
            var isImmutable = type == Character.GradientType.Exhausted;

            // && binds tighter than ||, so this reads isEnemy || (isExhausted && !isImmutable).
            var result = isEnemy || isExhausted && !isImmutable;
            return !result;
        }

        private Character.GradientType[] GetGradientTypes()
        {
            return (Character.GradientType[]) Enum.GetValues(typeof(Character.GradientType));
        }
    }
}
