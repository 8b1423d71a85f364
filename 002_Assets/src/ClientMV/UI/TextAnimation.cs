/*
 * Types out a Text component's content over time while the whole string stays laid out, with the
 * part not yet revealed made fully transparent. Play captures the current text and drives a linear
 * tween from 0 to 1. Skip and Complete both finish any running tween, which restores the original
 * text and runs the callback.
 */
using ClientMV.Cutscene;
using ClientMV.Localization;
using ClientMV.Presentation;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [RequireComponent(typeof(Text))]
    public class TextAnimation : MonoBehaviour
    {
        private Tween tween;
        private string originalText;

        private float durationPerCharacter = 0.02f;

        void OnDestroy()
        {
            this.Skip();
        }

        [Button]
        public void Play(Action onComplete = null)
        {
            Skip();

            var textComponent = gameObject.GetComponent<Text>();
            var textColorHex = ColorUtility.ToHtmlStringRGB(textComponent.color);
            this.originalText = textComponent.text;

            // The duration scales with text length and CutsceneController.TimeScale: 50 characters
            // at 0.02 s each and a time scale of 1 take 1 s.
            float t = 0;
            tween = DOTween.To(() => t, (_t) =>
            {
                t = _t;
                // Example: for a 10-character text at t 0.35, three characters are visible; the
                // rest stays in the string with alpha 00, so line breaks do not shift as letters
                // appear.
                int targetLength = (int)(_t * originalText.Length);
                var unEmphasizedString = originalText.Substring(0, targetLength);
                var emphasizedString = $"<color=#{textColorHex}00>{originalText.Substring(targetLength)}</color>";

                FontManager.CheckDefaultFont(textComponent).text = unEmphasizedString + emphasizedString;
            }, 1, this.durationPerCharacter * this.originalText.Length / CutsceneController.TimeScale);

            tween.OnComplete(() =>
            {
                onComplete ?.Invoke();
                textComponent.text = originalText;
            });
            tween.SetEase(Ease.Linear);

            Holder.Add(tween);
            
        }

        public void Skip()
        {
            if (tween != null && tween.IsActive())
            {
                // Kill(true) completes the tween before killing it, so OnComplete restores the
                // text and calls onComplete.
                tween.Kill(true);
            }
            tween = null;
        }

        public void Complete()
        {
            if(tween != null && tween.IsActive())
            {
                tween.Complete();
            }

            this.Skip();
        }

        public void SetDurationPerCharacter(float duration)
        {
            this.durationPerCharacter = duration;
        }
    }
}
