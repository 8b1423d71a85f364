/*
 * Animates a life bar in which a front fill and a slower back fill (the damage trail) tween toward
 * value divided by max, while a pulsing light marker follows the front fill's edge and the number
 * label counts along with the bar. Awake must run before any other call, because it finds the
 * child widgets and caches the parent sizes. SetValue and SetMaxTween both stop the running max
 * tween and kill the value tween registered under this object's hash before they build a new one.
 * A nonzero diff also spawns a floating number from a small pool; the number rises, fades, and
 * returns to the pool. The fields current and max hold the target values at once, while the bars
 * are still catching up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Localization;
using ClientMV.CommonTools;
using IxmeZa;
using System;

namespace ClientMV.UI
{
    partial class BattlefieldLifeGauge : MonoBehaviour
    {
        /// <summary>
        /// DiffText is found under the parent rather than under this object, and it becomes the
        /// pool's template, so it stays hidden and only copies of it are shown.
        /// </summary>
        void Awake()
        {
            lifeText = transform.FindChildByName<Text>("LifeText");
            diffText = transform.parent.FindChildByName<Text>("DiffText");
            foreBar = transform.FindChildByName<Image>("Fill");
            backBar = transform.FindChildByName<Image>("Damage");
            lightEffect = transform.FindChildByName<Image>("LifeLightEffect");

            foreBar.fillAmount = 0f;
            backBar.fillAmount = 0f;
            lightEffect.color = new Color(1f, 1f, 1f, 0f);

            diffText.SetActive(false);
            pool.Original = diffText;

            // These sizes are read only once; later layout changes do not affect the light's x
            // position or how high the diff numbers rise.
            lightEffectParentWidth = lightEffect.transform.parent.GetComponent<RectTransform>().rect.width;
            diffTextParentHeight = diffText.transform.parent.GetComponent<RectTransform>().rect.height;

            // The light pulses forever by scaling back and forth every 0.06 s, and
            // ToggleLightEffect controls whether it is visible through its alpha.
            lightEffect.transform.DOScale(new Vector3(0.87f, 0.93f, 1f), 0.06f).SetLoops(-1, LoopType.Yoyo);
        }

        // max : 초기 값
        public void Init(int max)
        {
            // The gauge is max: initial value, so a fresh gauge animates from empty to full.
            this.max = max;

            SetValue(max, 0);
        }

        public void SetValue(int value, int diff = 0)
        {
            // The max tween is killed with complete set to true, so it snaps to its end fills
            // before the new tween starts from there.
            if (maxTweener != null)
            {
                maxTweener.Pause();
                maxTweener.Kill(true);
            }

            // The previous value tween is killed without completing, so both bars keep the fill
            // they reached mid-animation.
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);

            // After a heal the back bar lags below the front bar. Raising the back bar first means
            // the new tween shows a trail only for a drop; for example, front 0.6 with back 0.4
            // becomes back 0.6.
            if (backBar.fillAmount < foreBar.fillAmount)
                backBar.fillAmount = foreBar.fillAmount;

            // A max of zero gives a ratio of 0 instead of a division by zero. For example, 30 out
            // of 120 gives 0.25.
            float ratio = max == 0 ? 0f : (float)value / (float)max;
            Sequence sequence = DOTween.Sequence();
            // The light turns on at the start for any positive value. The closing callback turns
            // it off only after the bars have settled at zero or below.
            sequence.AppendCallbackFix(() =>
            {
                if (value > 0)
                    ToggleLightEffect(true);
            });
            sequence.Append(DOTween.To(() => foreBar.fillAmount, x => foreBar.fillAmount = x, ratio, foreDuration).SetEase(foreEase));
            
            // The back bar is joined at the same start but waits backDelay and uses its own
            // duration and ease, so the trail shrinks after the front bar. The sequence lasts as
            // long as the longer of the two.
            sequence.Join(DOTween.To(() => backBar.fillAmount, x => backBar.fillAmount = x, ratio, backDuration).SetEase(backEase).SetDelay(backDelay));
            sequence.AppendCallbackFix(() =>
            {
                if (value < 1)
                    ToggleLightEffect(false);
            });

            // On each frame the light is moved to the front fill's edge, and the label shows the
            // front fill times max, rounded. For example, a fill of 0.25 with max 120 shows 30.
            sequence.OnUpdate(() =>
            {
                var pos = lightEffect.transform.localPosition;
                pos.x = lightEffectParentWidth * foreBar.fillAmount;
                lightEffect.transform.localPosition = pos;

                if (isHideHp == true)
                {
                    FontManager.CheckDefaultFont(lifeText).text = "???";
                }
                else
                {
                    FontManager.CheckDefaultFont(lifeText).text = Mathf.Round(foreBar.fillAmount * max).ToString();
                }
            });
            sequence.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), sequence);

            if (diff != 0)
                ShowDiff(diff);

            // current is set to the target right away, so GetValue returns the target even while
            // the bars are still moving.
            current = value;
        }

        public int GetValue()
        {
            return current;
        }

        public void SetMax(int max)
        {
            // Setting max also resets current to full.
            this.max = max;

            SetValue(max, 0);
        }

        /// <summary>
        /// The label counts from the old max to the new max while both bars move together, using
        /// the front duration and ease. If isCurrentToMax is false, current is kept and the bars
        /// rescale; for example, 50 with max going from 100 to 200 moves the bars from 0.5 to 0.25
        /// and leaves the label untouched.
        /// </summary>
        public void SetMaxTween(int max, int diff = 0, bool isCurrentToMax = true)
        {
            if (maxTweener != null)
            {
                maxTweener.Pause();
                maxTweener.Kill(true);
            }

            ActiveTweenPool.Instance.Kill(GetHashCode(), false);

            if (isCurrentToMax)
                current = max;

            // This local copy is what gets tweened for the counting label, so this.max changes
            // only at the end.
            int currentMax = this.max;
            float ratio = max == 0 ? 0f : (float)this.current / (float)max;
            maxTweener = DOTween.Sequence();
            maxTweener.Join(DOTween.To(() => currentMax, x => currentMax = x, max, foreDuration).SetEase(foreEase));
            maxTweener.Join(DOTween.To(() => foreBar.fillAmount, x => foreBar.fillAmount = x, ratio, foreDuration).SetEase(foreEase));
            maxTweener.Join(DOTween.To(() => backBar.fillAmount, x => backBar.fillAmount = x, ratio, foreDuration).SetEase(foreEase));
            maxTweener.OnUpdate(() =>
            {
                var pos = lightEffect.transform.localPosition;
                pos.x = lightEffectParentWidth * foreBar.fillAmount;
                lightEffect.transform.localPosition = pos;
                
                if (isCurrentToMax)
                {
                    FontManager.CheckDefaultFont(lifeText).text = Mathf.Round(currentMax).ToString();
                }
            });
            maxTweener.Play();
            ActiveTweenPool.Instance.Add(maxTweener.GetHashCode(), maxTweener);

            if (diff != 0)
                ShowDiff(diff);

            // max is assigned only after the tween is built, so currentMax starts from the old
            // max.
            this.max = max;
        }

        /// <summary>
        /// While hidden, any running SetValue tween also writes "???" on each frame. Unhiding
        /// replays SetValue with current so the number is redrawn.
        /// </summary>
        public void SetHideHp(bool hidehp)
        {
            isHideHp = hidehp;

            if (hidehp)
            {
                FontManager.CheckDefaultFont(lifeText).text = "???";
            }
            else
            {
                SetValue(current, 0);
            }
        }

        #region private
        void ShowDiff(int diff)
        {
            // Spawn returns null when the pool is empty and there is no template; in that case no
            // number pops up.
            Text instance = pool.Spawn();
            if (instance == null)
                return;

            // The copy is parented next to the template without keeping its world position, so
            // anchoredPosition is measured in that parent's space.
            instance.transform.SetParent(pool.Original.transform.parent, false);


            FontManager.CheckDefaultFont(instance).text = diff.ToString();
            instance.rectTransform.anchoredPosition = new Vector2(UnityEngine.Random.Range(20, -20) * 2, 0f);

            instance.SetActive(true);

            Sequence sequence = DOTween.Sequence();
            sequence.OnStart(() =>
            {
                // The alpha is reset because recycled instances come back faded to 0.
                instance.color = instance.color.OverrideAlpha(1f);
            });
            sequence.Append(instance.transform.DOLocalMoveY(diffTextParentHeight, diffMoveDuration).SetEase(diffMoveEase));
            sequence.Join(DOTween.ToAlpha(() => instance.color, x => instance.color = x, 0f, diffAlphaDuration).SetEase(diffAlphaEase).SetDelay(diffAlphaDelay));
            sequence.OnComplete(() =>
            {
                pool.Despawn(instance);
            });
            sequence.Play();
            // Each popup is registered under its own hash, so several can animate at once.
            ActiveTweenPool.Instance.Add(instance.GetHashCode(), sequence);
        }

        void ToggleLightEffect(bool isToggled)
        {
            // The early return keeps a repeated request from restarting the fade.
            if (isToggled == isToggledLight)
                return;
            isToggledLight = isToggled;

            if (isToggledLight)
            {
                var tweener = DOTween.ToAlpha(() => lightEffect.color, x => lightEffect.color = x, 1f, 0.2f);
                // Fading in takes 0.2 s and fading out takes 0.1 s; both fades use the light's own
                // hash key.
                ActiveTweenPool.Instance.Add(lightEffect.GetHashCode(), tweener);
            }
            else
            {
                var tweener = DOTween.ToAlpha(() => lightEffect.color, x => lightEffect.color = x, 0f, 0.1f);
                ActiveTweenPool.Instance.Add(lightEffect.GetHashCode(), tweener);
            }
        }
        #endregion private

        #region etc
        static Color HexToColor(string hex)
        {
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, 255);
        }
        #endregion etc

        #region Pool
        partial class Pool
        {
            /// <summary>
            /// Spawn reuses the most recently returned copy and skips entries that compare equal to
            /// null, which is how destroyed Unity objects compare. If none is left, it clones the
            /// template and marks the clone so it is not saved with the scene.
            /// </summary>
            public Text Spawn()
            {
                Text instance = null;

                while (instance == null && list.Count > 0)
                    instance = list.RemoveLast();

                if (instance == null && Original != null)
                {
                    instance = Instantiate(Original) as Text;
                    instance.gameObject.hideFlags = HideFlags.DontSave;
                }

                return instance;
            }

            public void Despawn(Text instance)
            {
                if (instance == null)
                    return;

                instance.SetActive(false);

                // Once more than 10 copies are held, further returned copies are destroyed, so the
                // list holds at most 11.
                if (list.Count > 10)
                {
                    instance.transform.SetParent(null);
                    instance.gameObject.DestroySelf();
                    return;
                }

                list.Add(instance);
            }

            List<Text> list = new List<Text>();
        }
        #endregion Pool
    }
}
