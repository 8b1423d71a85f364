/*
 * Keeps a list of colour gradients for a figure image and uses it as a stack, the last entry being
 * the one shown. TurnOn moves a type to the top and TurnOff pops or removes one, with priority
 * locks: Exhausted on top blocks every TurnOn and blocks removal of other types, and Enemy on top
 * blocks all removal. Each change writes the old top into the material as the blend start and the
 * new top as the end, then tweens _GradientStrength from 0 to 1 over 0.15 s. Clearing fades the
 * strength to 0 from its current value and unsets the end texture afterwards. Initialize must run
 * first, because every public change is ignored or fails without it.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Character = ClientMV.DuelScene.Character;

namespace ClientMV.DuelScene
{
    public partial class CharacterGradient : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// An empty list reports None.
        /// </summary>
        public Character.GradientType CurrentGradientType
        {
            get
            {
                if (gradientList.IsEmpty() == false)
                    return gradientList.Last().GradientType;
                else
                    return Character.GradientType.None;
            }
        }
        public GradientContainer CurrentGradient
        {
            get
            {
                if (gradientList.IsEmpty() == false)
                    return gradientList.Last();
                else
                    return null;
            }
        }

        private float GradientStrength
        {
            get { return figureImage.material.GetFloat("_GradientStrength"); }
            set { figureImage.material.SetFloat("_GradientStrength", value); }
        }
        #endregion

        public void Initialize(Image figureImage)
        {
            // Builds one container for each enum value; None maps to null.
            foreach (var t in GetGradientTypes())
                gradient[t] = CreateGradientContainer(t);

            this.figureImage = figureImage;

            isInitialized = true;
        }

        public void TurnOn(Character.GradientType gradientType)
        {
            if (isInitialized == false)
                return;

            // A type already on top is not pushed again, so its fade does not replay.
            if (CurrentGradientType == gradientType)
                return;

            // Exhausted 순위가 가장 높음.
            if (CurrentGradientType == Character.GradientType.Exhausted)
                return;

            // Removes any earlier entry so each type appears once: [Attackable, Unreachable] with
            // Attackable turned on becomes [Unreachable, Attackable].
            gradientList.Remove(g => g.GradientType == gradientType);
            PushGradient(gradient[gradientType]);
        }

        /// <summary>
        /// A null type means the current top entry.
        /// </summary>
        public void TurnOff(Character.GradientType? gradientType = null)
        {
            if (IsRemoveable(gradientType))
            {
                // Removing the only entry fades out instead of popping, because PopGradient needs
                // an entry left below the popped one.
                if (gradientList.Count == 1 && (gradientType == null || CurrentGradientType == gradientType))
                    ClearGradient();
                else
                {
                    // 만약 제거하려는 타입이 제일 앞 단계라면 Gradient를 pop
                    if (CurrentGradientType == gradientType || gradientType == null)
                        PopGradient();
                    else
                        gradientList.Remove(g => g.GradientType == gradientType);
                }
            }
        }

        public bool IsCurrent(Character.GradientType type)
        {
            return CurrentGradientType == type;
        }

        public void Refresh()
        {
            // Re-applies the top entry as the end gradient with no start and replays the 0-to-1
            // fade.
            SetGradient(CurrentGradient);
        }

        private void PushGradient(GradientContainer newGradient)
        {
            // An empty list gives a null old gradient, so the start texture and blend state are
            // left untouched.
            SetGradient(newGradient, CurrentGradient);
            gradientList.Add(newGradient);
        }

        private void PopGradient()
        {
            var poppedContainer = gradientList.RemoveLast();
            var newContainer = gradientList.Last();

            SetGradient(newContainer, poppedContainer);
        }

        private void SetGradient(GradientContainer newGradient, GradientContainer oldGradient = null)
        {
            SetStartGradient(oldGradient);
            SetEndGradient(newGradient);

            CreateGradientTween(0.0f, 1.0f);
        }

        private void ClearGradient()
        {
            gradientList.Clear();
            UnsetStartGradient();
            // Starts from the current strength, so interrupting a fade-in does not jump; the end
            // texture is unset only once strength reaches 0.
            CreateGradientTween(GradientStrength, 0.0f, UnsetEndGradient);
        }

        private void CreateGradientTween(float startValue, float endValue, System.Action onComplete = null)
        {
            KillGradientTween();

            gradientTween = startValue.ToFloat(endValue, 0.15f, t => GradientStrength = t);
            gradientTween.OnComplete(() =>
            {
                if (onComplete != null)
                    onComplete();

                gradientTween = null;
            });

            Holder.Add(gradientTween);
        }

        private void KillGradientTween()
        {
            // Completed tweens are skipped; their OnComplete has already cleared the field.
            if (gradientTween != null && gradientTween.IsComplete() == false)
                gradientTween.Kill();
        }

        private void SetStartGradient(GradientContainer container)
        {
            if (container == null)
                return;

            figureImage.material.SetTexture("_GradientStartTex", container.Texture);
            figureImage.material.SetFloat("_GradientStartStrength", container.Strength);
            figureImage.material.SetFloat("_UseGradientBlend", 1.0f);
            figureImage.material.EnableKeyword("USE_GRADIENT_BLEND");
        }

        private void SetEndGradient(GradientContainer container)
        {
            if (container == null)
                return;

            figureImage.material.SetTexture("_GradientEndTex", container.Texture);
            figureImage.material.SetFloat("_GradientEndStrength", container.Strength);
            figureImage.material.SetFloat("_UseGradientColor", 1.0f);
            figureImage.material.EnableKeyword("USE_GRADIENT_COLOR");
        }

        private void UnsetStartGradient()
        {
            figureImage.material.SetTexture("_GradientStartTex", null);
            figureImage.material.SetFloat("_GradientBlendStrength", 0.0f);
            figureImage.material.SetFloat("_UseGradientBlend", 0.0f);
            figureImage.material.DisableKeyword("USE_GRADIENT_BLEND");
        }

        private void UnsetEndGradient()
        {
            figureImage.material.SetTexture("_GradientEndTex", null);
            figureImage.material.SetFloat("_UseGradientColor", 0.0f);
            figureImage.material.DisableKeyword("USE_GRADIENT_COLOR");

            gradientTween = null;
        }

        private GradientContainer CreateGradientContainer(Character.GradientType type)
        {
            switch (type)
            {
                case Character.GradientType.Enemy:
                    // Enemy reuses the attackable texture at 0.4 strength.
                    return new GradientContainer(type, 0.4f, attackableGradient.CreateOrFindTexture());
                case Character.GradientType.Attackable:
                    return new GradientContainer(type, 1.0f, attackableGradient.CreateOrFindTexture());
                case Character.GradientType.Unreachable:
                    return new GradientContainer(type, 1.0f, unreachableGradient.CreateOrFindTexture());
                case Character.GradientType.Exhausted:
                    return new GradientContainer(type, 1.0f, exhaustedGradient.CreateOrFindTexture());
                case Character.GradientType.None:
                default:
                    return null;
            }
        }

        private bool IsRemoveable(Character.GradientType? type)
        {
            if (gradientList.IsEmpty())
                return false;

            var isEnemyCurrent = CurrentGradientType == Character.GradientType.Enemy;
            var isExhaustedCurrent = CurrentGradientType == Character.GradientType.Exhausted;
            var isTargetExhausted = type == Character.GradientType.Exhausted;

            // With Exhausted on top, only a request naming Exhausted can remove anything; a null
            // request counts as non-Exhausted and is refused.
            var isLocked = (isEnemyCurrent) || (isExhaustedCurrent && !isTargetExhausted);

            return isLocked == false;
        }

        private Character.GradientType[] GetGradientTypes()
        {
            return (Character.GradientType[])System.Enum.GetValues(typeof(Character.GradientType));
        }

        [Button(ButtonSizes.Medium)]
        private void TestGradientType()
        {
            // Inspector button that pushes TestType without TurnOn's checks, so the list can end
            // up holding duplicates.
            gradient[TestType] = CreateGradientContainer(TestType);
            PushGradient(gradient[TestType]);
        }
    }
}
