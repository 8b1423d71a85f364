/*
 * Reveals a Text's string over time by tweening a fraction from 0 to 1 and rewriting the text on
 * each update. When the tween finishes, the stored full string is restored and the caller's
 * callback runs.
 */
using System;
using DG.Tweening;
using Sirenix.OdinInspector;
using ClientMV.Presentation;
using ClientMV.Cutscene;
using ClientMV.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[RequireComponent(typeof(Text))]
	public partial class TextAnimation : MonoBehaviour
	{
		private void OnDestroy()
		{
			Skip();
		}

		[Button]
		public void Play(Action onComplete = null)
		{
			Skip();

			var textComponent = gameObject.GetComponent<Text>();

			var textColorHex = ColorUtility.ToHtmlStringRGB(textComponent.color);

			originalText = textComponent.text;

			var t = 0.0f;

			tween = DOTween.To(() => t, _t =>
			{
				t = _t;

				// With 10 characters and a fraction of 0.35, 3 characters are shown. The other 7
				// stay in the string inside a color tag whose appended 00 alpha makes them
				// invisible, so the line layout does not shift.
				var trueAlphaLength = (int)(_t * originalText.Length);

				var trueAlphaText = originalText.Substring(0, trueAlphaLength);

				var zeroAlphaTextTemplate = "<color=#{0}00>{1}</color>";

				var zeroAlphaText = string.Format(zeroAlphaTextTemplate, textColorHex, originalText.Substring(trueAlphaLength));

				FontManager.CheckDefaultFont(textComponent).text = trueAlphaText + zeroAlphaText;
			}, 1.0f, durationPerCharacter * originalText.Length / CutsceneController.TimeScale);

			tween.OnComplete(() =>
			{
				onComplete?.Invoke();

				textComponent.text = originalText;
			});

			tween.SetEase(Ease.Linear);

			Holder.Add(tween);
		}

		public void Skip()
		{
			if (tween != null && tween.IsActive())
			{
				// Kill(true) completes the tween before removing it, so the full text and the
				// callback are applied at once.
				tween.Kill(true);
			}

			tween = null;
		}

		public void Complete()
		{
			if (tween != null && tween.IsActive())
			{
				tween.Complete();
			}

			Skip();
		}

		public void SetDurationPerCharacter(float duration)
		{
			durationPerCharacter = duration;
		}
	}
}
