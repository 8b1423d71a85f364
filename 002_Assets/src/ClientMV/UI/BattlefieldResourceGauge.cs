/*
 * Shows a resource counter as a row of icons and a "current/max" label, with both numbers padded
 * to two digits. Awake wraps each Image found under ResourcesSet in a ResourceIcon that is tied to
 * the parent board, and each icon starts Locked. SetMax locks or unlocks icons by index.
 * SetCurrent clamps the value and tweens a displayed count toward it, refreshing the icon states
 * and the label on each frame. Each icon swaps its sprite and plays a one-shot effect when its
 * state changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using ClientMV;
using ClientMV.Localization;
using ClientMV.CommonTools;
using IxmeZa;

namespace ClientMV.UI
{
    partial class BattlefieldResourceGauge : MonoBehaviour
    {
        void Awake()
        {
            resourceText = transform.FindChildByName<Text>("ResourcesText");
            iconGroup = transform.FindChildByName<HorizontalLayoutGroup>("ResourcesSet");

            icons.Clear();
            // Icons follow hierarchy order, so icon i stands for resource slot i.
            BattlefieldBoard board = GetComponentInParent<BattlefieldBoard>();
            foreach (var it in iconGroup.GetComponentsInChildren<Image>())
            {
                icons.Add(new ResourceIcon(it, board));
            }
        }
        
        /// <summary>
        /// max is set first because SetCurrent clamps to max.
        /// </summary>
        public void Init()
        {
            SetMax(0);
            SetCurrent(0);
        }

        public void Set(int current, int max)
        {
            if (current == this.current && max == this.max)
                return;
        }

        public void SetCurrent(int value)
        {
            // The value is clamped to the range 0 to max; for example, 9 with max 6 becomes 6.
            value = Mathf.Clamp(value, 0, max);

            if (value == current)
                return;

            // The animation takes 0.05 s per unit of change; for example, going from 2 to 7 takes
            // 0.25 s.
            float duration = Mathf.Abs(value - current) * 0.05f;
            // currentOutput is the count the icons and label display. It trails current, which
            // jumps to the target below.
            var tweener = DOTween.To(() => currentOutput, x => currentOutput = x, value, duration);
            tweener.SetEase(Ease.Linear);
            tweener.OnUpdate(() =>
                {
                    for (int i = 0; i < max; ++i)
                    {
                        if (i < currentOutput)
                        {
                            icons[i].SetState(IconState.Full);
                        }
                        else if (i < max)
                        {
                            // Only icons that are still Full are switched to Empty. Icons that are
                            // already Empty or were just unlocked keep their state, so the use
                            // effect plays only when a full icon drains.
                            if (icons[i].State != IconState.Empty
                                && icons[i].State != IconState.Unlocked)
                                icons[i].SetState(IconState.Empty);
                        }
                        else
                        {
                            icons[i].SetState(IconState.Locked);
                        }

                        // For example, 3 out of 10 shows "03/10".
                        FontManager.CheckDefaultFont(resourceText).text = string.Format("{0}/{1}", currentOutput.ToString().PadLeft(2, '0'), max.ToString().PadLeft(2, '0'));
                    }
                });
            ActiveTweenPool.Instance.Add(GetHashCode(), tweener);

            current = value;
        }

        public void SetMax(int value)
        {
            if (value == max)
                return;

            // Locked icons below the new max become Unlocked and play the break effect, while Full
            // and Empty icons in that range keep their state. Icons at or above the new max are
            // locked.
            for (int i = 0; i < icons.Count; ++i)
            {
                if (i < value)
                {
                    if (icons[i].State == IconState.Locked)
                    {
                        icons[i].SetState(IconState.Unlocked);
                    }
                }
                else
                {
                    if (icons[i].State != IconState.Locked)
                        icons[i].SetState(IconState.Locked);
                }
            }

            FontManager.CheckDefaultFont(resourceText).text = string.Format("{0}/{1}", currentOutput.ToString().PadLeft(2, '0'), value.ToString().PadLeft(2, '0'));

            max = value;
        }

        public void _Test_SetCurrent(Slider slider)
        {
            // The slider value is truncated to an int before use.
            int value = (int)slider.value;
            SetCurrent(value);
        }

        public void _Test_SetMax(Slider slider)
        {
            int value = (int)slider.value;
            SetMax(value);
        }

        #region ResourceIcon
        partial class ResourceIcon
        {
            public IconState State { get { return state; } }

            public ResourceIcon(Image image, BattlefieldBoard board_)
            {
                this.image = image;
                board = board_;
                // Forcing the state loads the Locked sprite even if the stored state already reads
                // Locked.
                SetState(IconState.Locked, true);
            }

            public void SetState(IconState state, bool isForced = false)
            {
                // Nothing happens when the state is unchanged, unless the call is forced.
                if (state == this.state && isForced == false)
                    return;

                switch (state)
                {
                    // Empty and Unlocked share a sprite but play different effects, and Locked
                    // plays no effect. Each effect is parented under the board and placed at the
                    // icon's world position and rotation.
                    case IconState.Empty:
                        image.sprite = BundleResources.Load<Sprite>("Images/CommonUI/HUD_Icon_Resource_Empty");
                        EffectTool.PlayOnce("Prefabs/FX/Eff_rsc_use", board.transform, true, (GameObject effect) =>
                            {
                                effect.transform.position = image.transform.position;
                                effect.transform.rotation = image.transform.rotation;
                            });
                        break;
                    case IconState.Full:
                        image.sprite = BundleResources.Load<Sprite>("Images/CommonUI/HUD_Icon_Resource");
                        EffectTool.PlayOnce("Prefabs/FX/Eff_rsc_refill", board.transform, true, (GameObject effect) =>
                            {
                                effect.transform.position = image.transform.position;
                                effect.transform.rotation = image.transform.rotation;
                            });
                        break;
                    case IconState.Unlocked:
                        image.sprite = BundleResources.Load<Sprite>("Images/CommonUI/HUD_Icon_Resource_Empty");
                        EffectTool.PlayOnce("Prefabs/FX/Eff_rsc_break", board.transform, true, (GameObject effect) =>
                            {
                                effect.transform.position = image.transform.position;
                                effect.transform.rotation = image.transform.rotation;
                            });
                        break;
                    case IconState.Locked:
                        image.sprite = BundleResources.Load<Sprite>("Images/CommonUI/HUD_Icon_Resource_Locked");
                        break;
                }

                this.state = state;
            }
        }
        #endregion ResourceIcon
    }
}
