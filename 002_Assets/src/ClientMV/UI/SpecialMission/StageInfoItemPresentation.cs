/*
 * Switches a stage card between its cleared, locked and playable looks. Each Init method picks a
 * StatusSelector state, configures grayscale on the character's UIEffect and sets the status text
 * key. Init_NotCleared and Init_ToClear also set the play button's CanvasGroup alpha. Per-state
 * values come from the three serialized PresentationData blocks. Awake must run before any Init
 * call, because it locates PlayButton and Character and obtains the CanvasGroup and UIEffect that
 * the Init methods write to. The Odin Button attributes let each state be triggered from the
 * inspector.
 */
using System;
using Melvezo;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
    using Data;
    using Localization;

    public class StageInfoItemPresentation : MVUIPartBehaviour
    {
        [SceneObject("./")]
        StatusSelector selector;

        [SceneObject("./StatusText")]
        Text clearText;

        [SerializeField]
        PresentationData cleared;

        [SerializeField]
        PresentationData notCleared;

        [SerializeField]
        PresentationData toClear;

        CanvasGroup playButtonCanvasGroup;
        UIEffect uiEffect;

        protected override void Awake()
        {
            base.Awake();

            // Children are found by name, so the prefab must keep objects named PlayButton and
            // Character.
            var playButtonTransform = this.transform.FindChildByName("PlayButton");
            this.playButtonCanvasGroup = playButtonTransform.GetOrAddComponent<CanvasGroup>();
            var chracterTransform = this.transform.FindChildByName("Character");
            this.uiEffect = chracterTransform.GetOrAddComponent<UIEffect>();
        }

        public void Play_Presentation(StageDifficulty difficulty, System.Action onComplete = null)
        {
            this.Init_ToClear(difficulty);

            if (onComplete != null)
            {
                // When a callback is given, a 0.5 second tween from 0 to 0 with an empty setter
                // serves only as a timer. onComplete then runs half a second after the ToClear
                // look is applied. With no callback, nothing is scheduled.
                DOTween.To(
                    () => 0f, 
                    (v) => { }, 
                    0f, 
                    0.5f).OnComplete(() => 
                {
                    onComplete();
                });
            }
        }

        [ButtonAttribute("Init Cleared")]
        public void Init_Cleared(StageDifficulty difficulty)
        {
            // Only Hard gets its own selector state; Normal and VeryHard both use the plain one.
            var setName = difficulty == StageDifficulty.Hard
                ? "Cleared_Hard"
                : "Cleared";
            this.selector.Set(setName);
            // Unlike the other Init methods, this one sets enabled. It does not touch the play
            // button alpha, which keeps the value from the previous call.
            this.uiEffect.enabled = true;
            this.uiEffect.UseGrayscale = true;
            this.uiEffect.GrayscaleRamp = this.cleared.GrayscaleGradient;
            this.uiEffect.GrayscaleStrength = this.cleared.GrayscaleStrength;

            this.clearText.SetTextTranslator("Text/StageCleaer/Complete");
        }

        [ButtonAttribute("Init NotCleared")]
        public void Init_NotCleared()
        {
            this.selector.Set("NotCleared");
            this.playButtonCanvasGroup.alpha = this.notCleared.EffectAlpha;
            this.uiEffect.UseGrayscale = true;
            this.uiEffect.GrayscaleRamp = this.notCleared.GrayscaleGradient;
            this.uiEffect.GrayscaleStrength = this.notCleared.GrayscaleStrength;

            this.clearText.SetTextTranslator("Text/StageCleaer/Locked");
        }

        [ButtonAttribute("Init ToClear")]
        public void Init_ToClear(StageDifficulty difficulty)
        {
            var setName = difficulty == StageDifficulty.Hard
                ? "ToClear_Hard"
                : "ToClear";
            this.selector.Set(setName); 
            this.playButtonCanvasGroup.alpha = this.toClear.EffectAlpha;
            // Grayscale is switched off, but the ramp and strength from toClear are still written
            // to the effect.
            this.uiEffect.UseGrayscale = false;
            this.uiEffect.GrayscaleRamp = this.toClear.GrayscaleGradient;
            this.uiEffect.GrayscaleStrength = this.toClear.GrayscaleStrength;

            // Uses the same text key as the not-cleared state.
            this.clearText.SetTextTranslator("Text/StageCleaer/Locked");
        }

        [ButtonAttribute]
        public void Play_Attention()
        {
        }

        /// <summary>
        /// Inspector shortcut that plays the presentation for Normal with no callback.
        /// </summary>
        [ButtonAttribute]
        void Play_Presentation()
        {
            Play_Presentation(StageDifficulty.Normal, null);
        }

        /// <summary>
        /// Per-state values set in the inspector. EffectAlpha becomes the play button alpha, and
        /// the gradient and strength drive the character's grayscale.
        /// </summary>
        [Serializable]
        public class PresentationData
        {
            public float EffectAlpha;            
            public float LockIconAlpha;
            public Gradient GrayscaleGradient;
            public float GrayscaleStrength;
            public Color TextColor;
        }
    }
}
