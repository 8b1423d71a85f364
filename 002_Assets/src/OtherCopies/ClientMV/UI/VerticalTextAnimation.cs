/*
 * Animates a UI Text counting upward from Begin to End like an odometer. Each decimal digit of End
 * gets a column of two cloned Text rows inside a masked panel, and a DOTween move slides that
 * column up one row for each increment. Reset builds the per-digit AnimData list and the mask,
 * SetArea builds and lays out the columns, and OnAnimationStart hides the original text and starts
 * the lowest digits moving. Each finished slide runs OnSingleRunComplete, which advances the
 * digit, carries into the next digit past 9, and marks digits complete once they may stop on their
 * target. When every digit is complete, the panel is hidden and EnlargeText shows End with a
 * grow-and-fade copy.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using DG.Tweening;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [RequireComponent(typeof(Text))]
    public partial class VerticalTextAnimation : MonoBehaviour
    {
        /// <summary>
        /// Stopping cascades downward: the Stopable digit halts on its target and then makes the
        /// digit below it Stopable. Example: Begin 128 and End 135 give movingDigits 1, so the
        /// hundreds digit is complete at once, the tens digit is Stopable, and only the ones digit
        /// is started; its carries move the tens digit.
        /// </summary>
        public void OnAnimationStart(int begin, int end)
        {
            Begin = begin;
            End = end;

            Reset();
            SetArea();

            original.GetComponent<Text>().enabled = false;

            // 需要至少兩個顯示的數字時
            if (movingDigits >= 2)
            {
                // Digits above the highest changing digit already show their final value, so they
                // are marked complete and never slide.
                for (int i = movingDigits + 1; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }

                // 暫停最後一位數
                animData[movingDigits].Stopable = true;

                // 起始別包括暫停的所有數字
                for (int i = 0; i < movingDigits; i++)
                {
                    // Only the digits below the top changing digit start on their own; the top one
                    // moves only when a carry reaches it.
                    RunAnimationUp(animData[i]);
                }
            }
            // 只有一位數有跳動
            else if (movingDigits == 1)
            {
                for (int i = 2; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }
                animData[1].Stopable = true;
                RunAnimationUp(animData[0]);
            }
            // 都沒跳動
            else
            {
                // An End of 0 produces no digits, and an empty list counts as all complete, so the
                // enlarge effect runs straight away.
                if (animData.Count == 0)
                {
                    OnTextIncreaseComplete();
                    return;
                }
                for (int i = 1; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }
                // When no digit above the ones digit changes, the ones digit is the one that
                // stops, once Current equals Target.
                animData[0].Stopable = true;
                RunAnimationUp(animData[0]);
            }
        }

        private void Reset()
        {
            original = GetComponent<Text>();
            original.CheckDefaultFont().text = Begin.ToString();
            animData = new List<AnimData>();
            // Destroying an earlier mask root also removes its panel and digit clones, so repeated
            // starts do not stack copies.
            if (maskRoot != null)
            {
                Destroy(maskRoot.gameObject);
            }
            // The mask shares the original's parent and is pivoted at its top-left at the
            // original's anchored position; RectMask2D clips rows that slide outside it.
            maskRoot = new GameObject("MaskRoot");
            maskRoot.transform.SetParent(original.transform.parent);
            var rt = maskRoot.AddComponent<RectTransform>();
            rt.pivot = new Vector2(0, 1);
            rt.anchorMin = original.rectTransform.anchorMin;
            rt.anchorMax = original.rectTransform.anchorMax;
            rt.sizeDelta = new Vector2(200, original.rectTransform.rect.height + 2);
            rt.anchoredPosition3D = new Vector2(original.rectTransform.anchoredPosition.x,
                original.rectTransform.anchoredPosition.y);
            rt.localScale = new Vector3(1, 1, 1);
            maskRoot.AddComponent<RectMask2D>().enabled = true;

            var begin = Begin;
            // This builds one entry per decimal digit of End, with the ones digit at index 0,
            // while Begin is divided in step so each entry pairs matching digits. Once Begin runs
            // out, From is null. Example: Begin 7 and End 135 give From 7, null, null and Target
            // 5, 3, 1.
            for (var end = End; end != 0; end /= 10)
            {
                var data = new AnimData();
                if (begin == 0)
                {
                    data.From = null;
                }
                else
                {
                    data.From = begin % 10;
                }

                data.Current = data.From;
                data.Target = end % 10;
                data.Stopable = false;
                data.IsComplete = false;
                data.SpeedRatio = ChangeSpeed;
                animData.Add(data);
                begin /= 10;
            }

            // movingDigits is taken from the last entry in loop order whose From differs from
            // Target, which is the most significant changing digit; it stays 0 when none differ.
            movingDigits = 0;
            foreach (var data in animData)
            {
                if (data.From != data.Target)
                {
                    movingDigits = animData.FindIndex(data);
                }
            }

            // OnSingleRunComplete uses stoppedDigit - 2, the digit just below the top changing
            // digit, as the carry source for that top digit.
            stoppedDigit = movingDigits + 1;
        }

        private void SetArea()
        {
            panel = new GameObject().AddComponent<RectTransform>();
            panel.SetParent(maskRoot.transform);
            panel.transform.name = "AnimationPanel";
            var rt = maskRoot.GetComponent<RectTransform>();
            panel.pivot = rt.pivot;
            panel.anchorMin = rt.anchorMin;
            panel.anchorMax = rt.anchorMax;
            panel.anchoredPosition3D = Vector3.zero;
            panel.localScale = Vector3.one;
            panel.sizeDelta = original.rectTransform.sizeDelta;
            foreach (var data in animData)
            {
                //依位數切分子對象
                data.Pair = new GameObject().AddComponent<RectTransform>();
                var verticalLayout = data.Pair.GetOrAddComponent<VerticalLayoutGroup>();
                verticalLayout.childAlignment = TextAnchor.UpperLeft;
                verticalLayout.spacing = spacing;
                verticalLayout.childControlHeight = false;
                verticalLayout.childControlWidth = false;
                data.Pair.SetParent(panel);
                // Putting each new digit first makes the more significant digits come earlier in
                // the panel's hierarchy.
                data.Pair.SetAsFirstSibling();
                data.Pair.anchorMin = Vector2.zero;
                data.Pair.anchorMax = Vector2.zero;
                data.Pair.pivot = Vector2.zero;
                data.Pair.localScale = Vector3.one;

                //複製本體
                data.Previous = Instantiate(gameObject).GetComponent<Text>();
                data.Next = Instantiate(gameObject).GetComponent<Text>();
                Destroy(data.Previous.GetComponent<VerticalTextAnimation>());
                Destroy(data.Next.GetComponent<VerticalTextAnimation>());
                Destroy(data.Previous.transform.GetChild(0).gameObject);
                Destroy(data.Next.transform.GetChild(0).gameObject);
                data.Previous.resizeTextForBestFit = false;
                data.Next.resizeTextForBestFit = false;
                data.Previous.GetComponent<ContentSizeAdjuster>().MinSize = new Vector2(29, 0);
                data.Next.GetComponent<ContentSizeAdjuster>().MinSize = new Vector2(29, 0);
                data.Previous.enabled = true;
                data.Next.enabled = true;
                data.Previous.gameObject.SetActive(true);
                data.Next.gameObject.SetActive(true);
                data.Previous.rectTransform.SetParent(data.Pair);
                data.Next.rectTransform.SetParent(data.Pair);
                data.Previous.transform.localScale = Vector3.one;
                data.Next.transform.localScale = Vector3.one;
                // A digit that Begin lacks shows a blank until its first increment turns it into
                // 1.
                data.Previous.CheckDefaultFont().text = data.Current != null ? data.Current.ToString() : " ";
                data.Next.CheckDefaultFont().text = data.Current != null ? ((data.Current + 1) % 10).ToString() : "";
                var longWidth = data.Previous.rectTransform.rect.width > data.Next.rectTransform.rect.width
                    ? data.Previous.rectTransform.rect.width
                    : data.Next.rectTransform.rect.width;
                data.Pair.sizeDelta = new Vector2(longWidth,
                    data.Previous.rectTransform.rect.height + data.Next.rectTransform.rect.height + spacing);
            }

            float offsetX = 0;
            // The second pass places columns left to right from the most significant digit,
            // offsetting each by the summed width of the columns before it.
            for (var i = animData.Count - 1; i >= 0; i--)
            {
                var data = animData[i];
                var width = data.Previous.rectTransform.rect.width;
                data.Pair.sizeDelta = new Vector2(width, data.Previous.rectTransform.rect.height * 2);
                data.Pair.anchoredPosition3D = new Vector3(offsetX, -data.Pair.rect.height / 2, 0);
                offsetX += data.Pair.rect.width;
            }
        }


        private void RunAnimationUp(AnimData data)
        {
            if (data.IsComplete)
            {
                return;
            }

            // The column slides to a y of the Next row's height plus spacing over SpeedRatio
            // seconds. The tween is stored so Skip and Pause can reach it.
            data.Tween = data.Pair.DOAnchorPosY(data.Next.rectTransform.rect.height + spacing, data.SpeedRatio).OnComplete(() => OnSingleRunComplete(data));
        }

        private void OnSingleRunComplete(AnimData data)
        {
            UpdateUI(data);

            var index = animData.FindIndex(data);
            // from 最後一位數
            if (index == 0)
            {
                // The ones digit stops only after it becomes Stopable, either at start or when the
                // digit above it finishes.
                if (data.Stopable && data.Current == data.Target)
                {
                    data.IsComplete = true;
                    OnTextIncreaseComplete();
                    return;
                }
                else
                {
                    RunAnimationUp(data);
                }

                // Carry into the tens digit when only one digit above ones changes. In the 128 to
                // 135 example, ones reaching 9 slides the tens digit from 2 to 3.
                if (data.Current == 9 && !animData[1].IsComplete && movingDigits == 1)
                {
                    RunAnimationUp(animData[1]);
                }
            }
            else
            {
                if (data.Stopable && data.Current == data.Target)
                {
                    data.IsComplete = true;
                    // Once a higher digit lands on its target, the digit below may stop at its own
                    // target, and each completion checks whether all digits are done.
                    animData[index - 1].Stopable = true;
                    OnTextIncreaseComplete();
                }
                else if (index != movingDigits)
                {
                    // Middle digits keep spinning, while the top changing digit (index ==
                    // movingDigits) slides once per carry and then waits.
                    RunAnimationUp(data);

                    // When the digit just below the top changing digit reaches 9, the top digit
                    // gets one slide.
                    if (data.Current == 9 && !animData[index + 1].IsComplete && index == stoppedDigit - 2)
                    {
                        RunAnimationUp(animData[index + 1]);
                    }
                }
            }
        }

        private void UpdateUI(AnimData data)
        {
            // A null Current becomes 1 on the first step; other values wrap from 9 to 0.
            data.Current = (data.Current + 1) % 10 ?? 1;
            data.Previous.CheckDefaultFont().text = data.Current.ToString();
            data.Next.CheckDefaultFont().text = ((data.Current + 1) % 10).ToString();
            var longWidth = data.Previous.rectTransform.rect.width > data.Next.rectTransform.rect.width
                ? data.Previous.rectTransform.rect.width
                : data.Next.rectTransform.rect.width;
            data.Pair.sizeDelta = new Vector2(longWidth,
                data.Previous.rectTransform.rect.height + data.Next.rectTransform.rect.height + spacing);
            // The column's x is recomputed from the widths of the more significant columns to its
            // left, since new glyphs can change widths.
            var index = animData.FindIndex(data);
            var offsetX = 0f;
            for (int i = index + 1; i < animData.Count; i++)
            {
                offsetX += animData[i].Pair.rect.width;
            }
            // Snapping the column back down after updating both rows makes the new current value
            // appear in place, ready for the next slide.
            data.Pair.anchoredPosition = new Vector2(offsetX, -(data.Next.rectTransform.rect.height + spacing));
        }

        /// <summary>
        /// This may be called many times, but it acts only when every digit is complete.
        /// </summary>
        private void OnTextIncreaseComplete()
        {
            var isComplete = true;
            foreach (var data in animData)
            {
                isComplete &= data.IsComplete;
            }
            if (isComplete)
            {
                panel.SetActive(false);
                EnlargeText();
            }
        }

        private void EnlargeText()
        {
            original.GetComponent<Text>().enabled = true;
            original.CheckDefaultFont().text = End.ToString();
            // The mask is disabled so the enlarged copy is not clipped.
            maskRoot.GetComponent<RectMask2D>().enabled = false;
            // The copy is parented to the original and centered on it; it grows to 1.4 times its
            // size while fading to 0.1 alpha over 0.5 seconds, and it is destroyed when the fade
            // ends.
            var enlarge = Instantiate(original.gameObject, original.transform);
            enlarge.transform.name = "EnlargeEffect";
            Destroy(enlarge.GetComponent<VerticalTextAnimation>());
            Destroy(enlarge.transform.GetChild(0).gameObject);
            var rect = enlarge.GetComponent<RectTransform>();
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition = Vector2.zero;
            enlarge.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f);
            enlarge.GetComponent<Text>().DOFade(0.1f, 0.5f).OnComplete(() => Destroy(enlarge));
        }

        private partial class AnimData
        {
        }

        /// <summary>
        /// Play-mode inspector buttons: this one runs only the setup half of OnAnimationStart and
        /// leaves Begin and End at their current values.
        /// </summary>
        [Button(ButtonSizes.Large), DisableInEditorMode]
        private void StartDebug()
        {
            Reset();
            SetArea();
            original.GetComponent<Text>().enabled = false;
        }

        /// <summary>
        /// This runs the start half of OnAnimationStart; its last two branches index animData[1]
        /// and animData[2] directly, so End needs at least three digits.
        /// </summary>
        [Button(ButtonSizes.Large), DisableInEditorMode]
        private void RunDebug()
        {
            if (movingDigits >= 2)
            {
                // 暫停最後一位數
                animData[movingDigits].Stopable = true;

                // 起始別包括暫停的所有數字
                for (int i = 0; i < movingDigits; i++)
                {
                    RunAnimationUp(animData[i]);
                }
            }
            // 只有一位數有跳動
            else if (movingDigits == 1)
            {
                animData[2].IsComplete = true;
                animData[1].Stopable = true;
                RunAnimationUp(animData[0]);
            }
            // 都沒跳動
            else
            {
                animData[2].IsComplete = true;
                animData[1].IsComplete = true;
                animData[0].Stopable = true;
                RunAnimationUp(animData[0]);
            }
        }

        /// <summary>
        /// Killing each tween before marking it complete means no slide callback fires later to
        /// restart a digit.
        /// </summary>
        [Button(ButtonSizes.Large), DisableInEditorMode]
        private void Skip()
        {
            foreach (var data in animData)
            {
                if (data.Tween != null)
                {
                    data.Tween.Kill();
                }

                data.IsComplete = true;
            }
            OnTextIncreaseComplete();
        }

        /// <summary>
        /// Each existing tween is toggled between paused and playing.
        /// </summary>
        [Button(ButtonSizes.Large), DisableInEditorMode]
        private void Pause()
        {
            foreach (var data in animData)
            {
                if (data.Tween != null)
                {
                    if (data.Tween.IsPlaying())
                    {
                        data.Tween.Pause();
                    }
                    else
                    {
                        data.Tween.Play();
                    }
                }
            }
        }
    }
}
