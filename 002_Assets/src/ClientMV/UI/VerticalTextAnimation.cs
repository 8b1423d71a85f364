/*
 * Animates an integer Text from one value to another like an odometer. Each decimal digit gets a
 * masked pair of cloned Texts that slides upward one step at a time with DOTween, and the original
 * Text stays hidden until every digit has settled. OnAnimationStart calls Reset to split Begin and
 * End into per-digit AnimData (ones digit first), then SetArea to build the clones, then starts
 * tweens on the lower digits. Each finished tween goes through OnSingleRunComplete, which advances
 * the digit and then restarts it, carries into the next digit or stops it. When all digits report
 * complete, OnTextIncreaseComplete shows End on the original Text with a scale-and-fade pulse.
 */
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[RequireComponent(typeof(Text))]
    public class VerticalTextAnimation : MonoBehaviour
    {
        /// <summary>
        /// Start and end values. OnAnimationStart overwrites both, and Reset reads them to build
        /// the digit list.
        /// </summary>
        [SerializeField] private int Begin;
        [SerializeField] private int End;
        /// <summary>
        /// Duration in seconds of one single-digit roll. It is copied into each AnimData.SpeedRatio
        /// and used as the tween duration.
        /// </summary>
        [SerializeField] private float ChangeSpeed = 0.04f;
        /// <summary>
        /// Gap between the two Texts of a digit pair. It is also added to the roll distance in
        /// RunAnimationUp and to the reset offset in UpdateUI.
        /// </summary>
        private float spacing = 10f;

        /// <summary>
        /// Clipping container that Reset creates beside the original Text. It is destroyed and
        /// rebuilt on each Reset, so repeated starts do not stack copies.
        /// </summary>
        GameObject maskRoot;
        Text original;
        List<AnimData> animData;
        RectTransform panel;

        /// <summary>
        /// Index of the highest digit whose value changes or that Begin lacks, or 0 when none does.
        /// It decides which digits roll freely and which advance only by carry.
        /// </summary>
        int movingDigits;
        /// <summary>
        /// Always movingDigits + 1. OnSingleRunComplete compares against stoppedDigit - 2 to find
        /// the digit just below the top moving one.
        /// </summary>
        int stoppedDigit;

        /// <summary>
        /// Digits above movingDigits are marked complete so they never move, the digit at
        /// movingDigits is made stoppable, and tweens start on the digits below it. Example: 123 to
        /// 145 gives movingDigits 1, so the hundreds digit is complete, the tens digit is stoppable
        /// and only the ones digit starts rolling.
        /// </summary>
        public void OnAnimationStart(int begin, int end)
        {
            this.Begin = begin;
            this.End = end;

            Reset();
            SetArea();

            // The original is hidden only after SetArea has cloned it, and the clones enable their
            // own Text.
            original.GetComponent<Text>().enabled = false;
            if (movingDigits >= 2)
            {
                for (int i = movingDigits + 1; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }
                animData[movingDigits].Stopable = true;
                for (int i = 0; i < movingDigits; i++)
                {
                    this.RunAnimationUp(animData[i]);
                }
            }
            else if (movingDigits == 1)
            {
                for (int i = 2; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }
                animData[1].Stopable = true;
                this.RunAnimationUp(animData[0]);
            }
            else
            {
                // An End of 0 yields no digits, so there is nothing to roll and the finish step
                // runs at once.
                if (animData.Count == 0)
                {
                    this.OnTextIncreaseComplete();
                    return;
                }
                for (int i = 1; i < animData.Count; i++)
                {
                    animData[i].IsComplete = true;
                }
                animData[0].Stopable = true;
                this.RunAnimationUp(animData[0]);
            }
        }

        /// <summary>
        /// Digits are taken from End with % 10 and / 10, so index 0 is the ones digit and the list
        /// has one entry per digit of End (none when End is 0). Digits of Begin beyond that length
        /// are dropped.
        /// </summary>
        private void Reset()
        {
            original = GetComponent<Text>();
            // Shows Begin on the original Text before SetArea clones it, so the clones start with
            // the same content.
            original.CheckDefaultFont().text = Begin.ToString();

            animData = new List<AnimData>();

            if (maskRoot != null)
            {
                Destroy(maskRoot.gameObject);
            }

            // The container is parented next to the original and copies its anchors and position,
            // with a top-left pivot, a width of 200 and the original's height plus 2.
            maskRoot = new GameObject("MaskRoot");
            maskRoot.transform.SetParent(original.transform.parent);

            RectTransform maskRootRectTransform = maskRoot.AddComponent<RectTransform>();

            maskRootRectTransform.pivot = new Vector2(0, 1);
            maskRootRectTransform.anchorMin = original.rectTransform.anchorMin;
            maskRootRectTransform.anchorMax = original.rectTransform.anchorMax;
            maskRootRectTransform.sizeDelta = new Vector2(200f, original.rectTransform.rect.height + 2);
            maskRootRectTransform.anchoredPosition3D = new Vector2(original.rectTransform.anchoredPosition.x, original.rectTransform.anchoredPosition.y);
            maskRootRectTransform.localScale = new Vector3(1f, 1f, 1f);
            maskRoot.AddComponent<RectMask2D>().enabled = true;

            int firstValue = Begin;
            int secondValue = this.End;
            while (secondValue != 0)
            {
                AnimData nextData = new AnimData();

                // Once Begin runs out of digits, From becomes null, marking a missing leading
                // digit. For 5 to 123 the From values are 5, null, null. A Begin of 0 gives null
                // even for the ones digit.
                if (firstValue == 0)
                {
                    nextData.From = null;
                }
                else
                {
                    nextData.From = firstValue % 10;
                }

                nextData.Current = nextData.From;
                nextData.Target = secondValue % 10;
                nextData.Stopable = false;
                nextData.IsComplete = false;
                nextData.SpeedRatio = ChangeSpeed;

                animData.Add(nextData);

                firstValue /= 10;
                secondValue /= 10;
            }

            movingDigits = 0;
            // The foreach keeps overwriting, so movingDigits ends at the highest index that
            // changes. For 123 to 145 the ones and tens digits differ and the hundreds does not,
            // giving 1.
            foreach(var item in animData)
            {
                if(item.From != item.Target || item.From == null)
                {
                    movingDigits = animData.IndexOf(item);
                }
            }

            stoppedDigit = movingDigits + 1;
        }

        /// <summary>
        /// Builds the visible digits: a panel under maskRoot and, for each digit, a Pair holding
        /// two clones of this GameObject stacked by a VerticalLayoutGroup. Previous shows Current
        /// and Next shows the following digit. The clones lose this component so they do not
        /// animate themselves, and they also lose their first child.
        /// </summary>
        private void SetArea()
        {
            panel = new GameObject().AddComponent<RectTransform>();
            panel.SetParent(maskRoot.transform);
            panel.transform.name = "AnimationPanel";
            RectTransform parentRectTransform = maskRoot.GetComponent<RectTransform>();
            panel.pivot = parentRectTransform.pivot;
            panel.anchorMin = parentRectTransform.anchorMin;
            panel.anchorMax = parentRectTransform.anchorMax; 
            panel.anchoredPosition3D = Vector3.zero;
            panel.localScale = Vector3.one;
            panel.sizeDelta = original.rectTransform.sizeDelta;

            foreach (AnimData data in animData)
            {
                data.Pair = new GameObject().AddComponent<RectTransform>();

                VerticalLayoutGroup verticalLayoutGroup = data.Pair.GetOrAddComponent<VerticalLayoutGroup>();
                verticalLayoutGroup.childAlignment = TextAnchor.UpperLeft;
                verticalLayoutGroup.spacing = spacing;
                verticalLayoutGroup.childControlHeight = false;
                verticalLayoutGroup.childControlWidth = false;
                data.Pair.SetParent(panel);
                // Each new pair goes first among the panel's children, so the hierarchy runs from
                // the highest digit down.
                data.Pair.SetAsFirstSibling();
                data.Pair.anchorMin = Vector2.zero;
                data.Pair.anchorMax = Vector2.zero;
                data.Pair.pivot = Vector2.zero;
                data.Pair.localScale = Vector3.one;

                data.Previous = Instantiate(this.gameObject).GetComponent< Text>();
                data.Next = Instantiate(this.gameObject).GetComponent<Text>();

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

                // A null Current, meaning a digit Begin lacks, shows as a space rather than a
                // zero.
                data.Previous.CheckDefaultFont().text = !data.Current.HasValue ? " " : data.Current.ToString();
                data.Next.CheckDefaultFont().text = ((data.Current + 1) % 10).ToString();

                float width = data.Previous.rectTransform.rect.width > data.Next.rectTransform.rect.width ?
                    data.Previous.rectTransform.rect.width : data.Next.rectTransform.rect.width;
                data.Pair.sizeDelta = new Vector2(width, (data.Previous.rectTransform.rect.height + data.Next.rectTransform.rect.height) + spacing);
            }

            float pairPositionX = 0;

            // Walks from the highest digit down to the ones digit, so x grows from left to right.
            // With three 29-wide digits, the hundreds pair sits at x 0, the tens at 29 and the
            // ones at 58. Each pair's height is reset to twice its Previous height and moved down
            // by half of that.
            for (int i = animData.Count - 1; i >= 0; i--)
            {
                AnimData data = animData[i];
                data.Pair.sizeDelta = new Vector2(data.Previous.rectTransform.rect.width, data.Previous.rectTransform.rect.height * 2);
                data.Pair.anchoredPosition3D = new Vector3(pairPositionX, -data.Pair.rect.height / 2, 0);
                pairPositionX += data.Pair.rect.width;
            }
        }

        /// <summary>
        /// One roll step slides the pair up by the Next height plus spacing over SpeedRatio
        /// seconds, then hands off to OnSingleRunComplete. Completed digits return at once, so
        /// carries into finished digits do nothing.
        /// </summary>
        private void RunAnimationUp(AnimData data)
        {
            if(data.IsComplete)
            {
                return;
            }

            data.Tween = data.Pair.DOAnchorPosY(data.Next.rectTransform.rect.height + spacing, data.SpeedRatio, false).OnComplete(
                () =>
                {
                    OnSingleRunComplete(data);
                });
        }

        /// <summary>
        /// UpdateUI first advances the digit and repositions the pair. The digit then stops, rolls
        /// again or, for the digit at movingDigits, waits for the next carry.
        /// </summary>
        private void OnSingleRunComplete(AnimData data)
        {            
            UpdateUI(data);

            int currentIndex = animData.IndexOf(data);

            // The ones digit stops only when it is stoppable and on its target. Otherwise it keeps
            // rolling, and when movingDigits is 1, showing 9 triggers one step of the tens digit.
            // For 123 to 145 the tens digit goes 2 to 3 to 4 this way, then stops and makes the
            // ones digit stoppable.
            if (currentIndex == 0)
            {
                //Complete unit's index

                if (data.Stopable && (data.Current == data.Target))
                {
                    data.IsComplete = true;
                    this.OnTextIncreaseComplete();
                }
                else
                {
                    this.RunAnimationUp(data);
                    if(data.Current == 9 && !animData[1].IsComplete && movingDigits == 1)
                    {
                        this.RunAnimationUp(animData[1]);
                    }
                }
            }
            else
            {
                //Over complete unit's index
                if(data.Stopable && (data.Current == data.Target))
                {
                    // A higher digit that reaches its target finishes and makes the digit below it
                    // stoppable, so digits settle from the highest down.
                    data.IsComplete = true;
                    this.OnTextIncreaseComplete();
                    animData[currentIndex - 1].Stopable = true;
                }
                else
                {
                    // The digit at movingDigits never restarts itself and advances only when the
                    // digit below it carries.
                    if (currentIndex != movingDigits)
                    {
                        this.RunAnimationUp(data);
                        // stoppedDigit - 2 equals movingDigits - 1, so only the digit directly
                        // under the top moving one carries into it when it shows 9.
                        if (data.Current == 9 && animData[currentIndex + 1].IsComplete == false && currentIndex == stoppedDigit - 2)
                        {
                            this.RunAnimationUp(animData[currentIndex + 1]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances Current by one modulo 10. A null Current becomes 1, because null + 1 stays null
        /// and the ?? supplies 1. The texts and pair size are refreshed, then the pair's x is set
        /// to the summed widths of all higher digits, matching the left-to-right layout from
        /// SetArea.
        /// </summary>
        private void UpdateUI(AnimData data)
        {
            data.Current = ((data.Current + 1) % 10) ?? 1;

            data.Previous.CheckDefaultFont().text = data.Current.ToString();

            data.Next.CheckDefaultFont().text = ((data.Current + 1) % 10).ToString();

            float width = data.Previous.rectTransform.rect.width > data.Next.rectTransform.rect.width ?
                data.Previous.rectTransform.rect.width : data.Next.rectTransform.rect.width;

            data.Pair.sizeDelta = new Vector2(width, (data.Previous.rectTransform.rect.height + data.Next.rectTransform.rect.height) + spacing);

            int index = animData.IndexOf(data);
            float fitWidth = 0;
            for (int i = index + 1; i < animData.Count; i++)
            {
                fitWidth += animData[i].Pair.rect.width;
            }
            data.Pair.anchoredPosition = new Vector2(fitWidth, -(data.Next.rectTransform.rect.height + spacing));
        }

        /// <summary>
        /// Runs each time a digit stops. It finishes only when every digit's IsComplete is set, and
        /// earlier calls fall through.
        /// </summary>
        private void OnTextIncreaseComplete()
        {
            bool isAllComplete = true;

            foreach (AnimData data in animData)
            {
                isAllComplete &= data.IsComplete;
            }

            if (isAllComplete)
            {
                panel.SetActive(false);
                EnlargeText();
            }
        }

        /// <summary>
        /// Puts End back on the visible original Text. It then adds a centered copy as a child that
        /// grows to 1.4 times its size while fading to alpha 0.1 over half a second. The copy is
        /// destroyed when the fade ends.
        /// </summary>
        private void EnlargeText()
        {
            original.GetComponent<Text>().enabled = true;
            original.CheckDefaultFont().text = this.End.ToString();
            maskRoot.GetComponent<RectMask2D>().enabled = false;

            GameObject enlarge = Instantiate(original.gameObject, original.transform);
            enlarge.transform.name = "EnlargeEffect";

            Destroy(enlarge.GetComponent<VerticalTextAnimation>());
            Destroy(enlarge.transform.GetChild(0).gameObject);

            RectTransform enlargeRectTransform = enlarge.GetComponent<RectTransform>();
            enlargeRectTransform.pivot = new Vector2(0.5f, 0.5f);
            enlargeRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            enlargeRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            enlargeRectTransform.anchoredPosition = Vector2.zero;

            enlarge.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f);
            enlarge.GetComponent<Text>().DOFade(0.1f, 0.5f).OnComplete(
                () =>
                {
                    Destroy(enlarge);
                });
        }

        #region Debug용 버튼들
        /// <summary>
        /// Play-mode inspector button that builds the digits and clones for the serialized Begin
        /// and End without starting any tween. RunDebug then starts them.
        /// </summary>
        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        private void StartDebug()
        {
            Reset();
            SetArea();

            GetComponent<Text>().enabled = false;
        }

        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        private void RunDebug()
        {
            if (movingDigits >= 2)
            {
                animData[movingDigits].Stopable = true;
                for (int i = 0; i < movingDigits; i++)
                {
                    this.RunAnimationUp(animData[i]);
                }
            }
            else if (movingDigits == 1)
            {
                animData[2].IsComplete = true;
                animData[1].Stopable = true;
                this.RunAnimationUp(animData[0]);
            }
            else
            {
                animData[2].IsComplete = true;
                animData[1].IsComplete = true;
                animData[0].Stopable = true;
                this.RunAnimationUp(animData[0]);
            }
        }

        /// <summary>
        /// Kills every running tween and marks all digits complete, so OnTextIncreaseComplete jumps
        /// straight to the final value.
        /// </summary>
        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        private void Skip()
        {
            foreach (var item in animData)
            {
                if(item.Tween != null)
                {
                    item.Tween.Kill();
                }

                item.IsComplete = true;
            }

            OnTextIncreaseComplete();
        }

        /// <summary>
        /// Toggles each digit's tween between paused and playing, separately for each digit.
        /// </summary>
        [DisableInEditorMode]
        [Button(ButtonSizes.Large)]
        private void Pause()
        {
            foreach (var item in animData)
            {
                if(item.Tween != null)
                {
                    if (item.Tween.IsPlaying())
                    {
                        item.Tween.Pause();
                    }
                    else
                    {
                        item.Tween.Play();
                    }
                }                
            }
        }
        #endregion

        /// <summary>
        /// Per-digit state. From and Current are null for a digit Begin lacks, and Target is End's
        /// digit. Stopable lets the digit finish on its target, IsComplete blocks further rolls,
        /// and Tween holds the latest roll so Skip and Pause can reach it.
        /// </summary>
        private class AnimData
        {
            public int? From;
            public int? Current;
            public int Target;
            public float SpeedRatio;
            public RectTransform Pair;
            public Text Previous;
            public Text Next;
            public bool Stopable;
            public bool IsComplete;
            public Tween Tween;
        }
    }
}
